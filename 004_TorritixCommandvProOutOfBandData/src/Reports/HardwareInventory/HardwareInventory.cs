using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class HardwareInventory : Report
    {
        public SystemInfo SystemInfo { get; set; }
        public ICollection<CdDvdInfo> ColCdDvdInfo { get; set; }
        public ICollection<HddInfo> ColHddInfo { get; set; }
        public ICollection<MemoryInfo> ColMemoryInfo { get; set; }
        public ICollection<NetworkDeviceInfo> ColNetworkDeviceInfo { get; set; }
        public ICollection<ProcessorInfo> ColProcessorInfo { get; set; }

        public HardwareInventory(string networkAddress)
        {
            this.reportType = ReportType.HardwareInventory;
            this.NetworkAddress = networkAddress;
        }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "systemInfo: " + SystemInfo + Log.STR_DELIM +
                "cdDvdInfo: " + Join(ColCdDvdInfo) + Log.STR_DELIM + "hddInfo: " + Join(ColHddInfo) + Log.STR_DELIM +
                "memoryInfo: " + Join(ColMemoryInfo) + Log.STR_DELIM + "networkDeviceInfo: " + Join(ColNetworkDeviceInfo) + Log.STR_DELIM +
                "processorInfo: " + Join(ColProcessorInfo) + Log.CLASS_END;
        }

        private static string Join<T>(ICollection<T> items)
        {
            return items == null ? "" : string.Join(Log.STR_DELIM, items);
        }
    }
}
