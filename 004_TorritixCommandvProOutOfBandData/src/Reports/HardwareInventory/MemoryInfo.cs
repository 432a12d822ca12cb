using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class MemoryInfo : HwInfo
    {
        public int MemorySize { get; set; }
        public int MemorySpeed { get; set; }
        public MemoryType memoryType { get; set; }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "memorySize: " + MemorySize + Log.STR_DELIM + "memorySpeed: " + MemorySpeed + Log.STR_DELIM +
                "memoryType: " + memoryType + Log.CLASS_END;
        }
    }
}
