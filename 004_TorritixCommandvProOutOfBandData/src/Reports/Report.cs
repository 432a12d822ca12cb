using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports
{
  /// <summary>
  /// The Report class is the base class for all Report types
  /// </summary>
  public class Report
  {
    /// <summary>
    /// Describes Report types
    /// </summary>
    public enum ReportType
    {
      /// <summary>
      /// Values start at 1, so 0 is not a named member, and a Report whose type was never set
      /// reports 0.
      /// </summary>
      IntelManageability = 1, 
      Provisioning,
      BatteryHealth,
      HardwareInventory
    }

    // Can't create object of type Report, base class
    protected Report()
    {
    }

    /// <summary>
    /// Gets or sets the type of the report.
    /// </summary>
    /// <value>
    /// The type of the report.
    /// </value>
    public ReportType reportType { get; set; }

    /// <summary>
    /// Gets or sets the network address.
    /// </summary>
    /// <value>
    /// The network address.
    /// </value>
    public string NetworkAddress { get; set; }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      return Log.CLASS_BEGIN + "reportType: " + reportType + Log.STR_DELIM + "networkAddress: " + NetworkAddress;
    }
  }
}
