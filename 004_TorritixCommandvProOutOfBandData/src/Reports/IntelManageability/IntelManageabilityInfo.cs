using System;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability
{
  /// <summary>
  /// This class is for IntelManageabilityInfo
  /// </summary>
  public class IntelManageabilityInfo
  {
    /// <summary>
    /// Gets or sets the last updated.
    /// </summary>
    /// <value>
    /// The last updated.
    /// </value>
    public DateTime LastUpdated { get; set; }
    /// <summary>
    /// Gets or sets the management type.
    /// </summary>
    /// <value>
    /// The management type.
    /// </value>
    public ManagementType ManagementType { get; set; }
    /// <summary>
    /// Gets or sets the user consent.
    /// </summary>
    /// <value>
    /// The user consent.
    /// </value>
    public UserConsent UserConsent { get; set; }
    /// <summary>
    /// Gets or sets the user consent timeout.
    /// Time in seconds for the user consent.
    /// </summary>
    /// <value>
    /// The user consent timeout.
    /// </value>
    public int UserConsentTimeout { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether [KVM enabled].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [KVM enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool KVMEnabled { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether [sol enabled].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [sol enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool SolEnabled { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether [ider enabled].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [ider enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool IderEnabled { get; set; }
    /// <summary>
    /// Gets or sets the power package.
    /// </summary>
    /// <value>
    /// The power package.
    /// </value>
    public string PowerPackage { get; set; }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      // This concatenation produces the whole record from Log.CLASS_BEGIN through Log.CLASS_END,
      // so unlike the report classes it is not meant as a base for extension.
      return Log.CLASS_BEGIN + "lastUpdated: " + LastUpdated +
        Log.STR_DELIM + "managementType: " + ManagementType +
          Log.STR_DELIM + "userConsent: " + UserConsent +
          Log.STR_DELIM + "userConsentTimeout: " + UserConsentTimeout +
          Log.STR_DELIM + "kvmEnabled: " + KVMEnabled +
          Log.STR_DELIM + "solEnabled: " + SolEnabled +
          Log.STR_DELIM + "iderEnabled: " + IderEnabled +
          Log.STR_DELIM + "powerPackage: " + PowerPackage + Log.CLASS_END;

    }
  }
}
