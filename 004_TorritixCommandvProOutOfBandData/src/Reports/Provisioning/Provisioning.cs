using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.Provisioning
{
  /// <summary>
  /// This class represents the provisioning status report of a client device.
  /// </summary>
  public class Provisioning : Report
  {
    /// <summary>
    /// Gets or sets the system info.
    /// </summary>
    /// <value>
    /// The system info.
    /// </value>
    public SystemInfo SystemInfo { get; set; }

    /// <summary>
    /// Gets or sets the provisioning info.
    /// </summary>
    /// <value>
    /// The provisioning info.
    /// </value>
    public ProvisioningInfo ProvisioningInfo { get; set; }

    #region Constructors/Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="Provisioning"/> class.
    /// </summary>
    /// <param name="networkAddress">The network address.</param>
    public Provisioning(string networkAddress)
    {
      // Each subclass fixes its own reportType, so the base never sets one.
      this.reportType = ReportType.Provisioning;
      this.NetworkAddress = networkAddress;
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      // SystemInfo and ProvisioningInfo are not set by the constructor; logging this report before
      // both are assigned prints them as empty.
      return base.ToString() + Log.STR_DELIM
          + "systemInfo: " + SystemInfo + Log.STR_DELIM
          + "provisioningInfo: " + ProvisioningInfo + Log.CLASS_END;
    }

    #endregion Constructors/Methods
  }
}
