using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability
{
    public class IntelManageability : Report
    {
        public SystemInfo SystemInfo { get; set; }

        public IntelManageabilityInfo IntelManageabilityInfo { get; set; }

        public IntelManageability(string networkAddress)
        {
            this.reportType = ReportType.IntelManageability;
            this.NetworkAddress = networkAddress;
        }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "systemInfo: " + SystemInfo + Log.STR_DELIM + "intelManageabilityInfo: " + IntelManageabilityInfo + Log.CLASS_END;
        }
    }
}
