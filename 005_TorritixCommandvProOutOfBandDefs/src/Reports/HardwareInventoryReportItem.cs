using System;
using System.Collections.Generic;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Defs.Reports
{
    /// <summary>
    /// Report item for a hardware inventory report.
    /// </summary>
    public class HardwareInventoryReportItem : ReportItem
    {
        /// <summary>
        /// Leaves every list property null. Code that fills or reads this item must create the
        /// collections or check for null before using them.
        /// </summary>
        public HardwareInventoryReportItem() { }

        /// <summary>
        /// Last updated time stamp of the report
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Model of CD DVD. The model of each of the CD DVD drives on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<String> CdDvdModelList { get; set; }

        /// <summary>
        /// Model of HDD. The model of each of the hard disks on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<String> HddModelList { get; set; }

        /// <summary>
        /// Size of HDD. The size of the hard disk (in GB) on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<int> HddSizeList { get; set; }

        /// <summary>
        /// Mmeory size. The size of memory DIMM (in MB) on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<int> MemorySizeList { get; set; }

        /// <summary>
        /// Memory speed. The speed of memory DIMM (in MHz) on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<int> MemorySpeedList { get; set; }

        /// <summary>
        /// Memory type. The type of memory DIMM on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<MemoryType> MemoryTypeList { get; set; }

        /// <summary>
        /// Device ID list. The ID of each network adapter is defined in each element of the list
        /// </summary>
        public ICollection<String> DeviceIDList { get; set; }

        /// <summary>
        /// Link technology. The technology of each network adapter is defined in each element of the list.
        /// Each network adapter is indexed by the device id in the DeviceIDList
        /// </summary>
        public ICollection<NetworkLinkTech> LinkTechnologyList { get; set; }

        /// <summary>
        /// Max speed of the network adapter. The maximum speed (in MB) of each network adapter is defined in each element of the list.
        /// Each network adapter is indexed by the device id in the DeviceIDList
        /// </summary>
        public ICollection<int> MaxSpeedList { get; set; }

        /// <summary>
        /// Mac address. The MAC address of each network adapter is defined in each element of the list.
        /// Each network adapter is indexed by the device id in the DeviceIDList
        /// </summary>
        public ICollection<String> MacAddressList { get; set; }

        /// <summary>
        /// IP address. The IP address of each network adapter is defined in each element of the list.
        /// Each network adapter is indexed by the device id in the DeviceIDList
        /// </summary>
        public ICollection<String> IpAddressList { get; set; }

        /// <summary>
        /// Processor type. The type of each CPU is defined in each element of the list.
        /// </summary>
        public ICollection<CpuType> ProcessorTypeList { get; set; }

        /// <summary>
        /// Processor speed. The speed of each CPU (in MHz) on the managed machine is defined in each element of the list
        /// </summary>
        public ICollection<int> ProcessorSpeedList { get; set; }

        /// <summary>
        /// Only the inherited fields and LastUpdated are written out. None of the inventory lists
        /// appear in the log text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM +
                "lastUpdated: " + LastUpdated + Log.STR_DELIM +
                "TODO" +
                Log.CLASS_END;
        }
    }
}
