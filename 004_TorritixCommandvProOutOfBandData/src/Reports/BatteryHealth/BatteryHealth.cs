using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth
{
    public class BatteryHealth : Report
    {
        public SystemInfo SystemInfo { get; set; }

        public ICollection<BatteryInfo> ColBatteryInfo { get; set; }

        public BatteryHealth(string networkAddress)
        {
            this.reportType = ReportType.BatteryHealth;
            this.NetworkAddress = networkAddress;
        }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "systemInfo: " + SystemInfo + Log.STR_DELIM +
                "batteryInfo: " + (ColBatteryInfo == null ? "" : string.Join(Log.STR_DELIM, ColBatteryInfo)) + Log.CLASS_END;
        }
    }
}
