using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class ProcessorInfo : HwInfo
    {
        /// <summary>
        /// A Defs.CpuType value.
        /// </summary>
        public int ProcessorType { get; set; }
        public int ProcessorSpeed { get; set; }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "processorType: " + ProcessorType + Log.STR_DELIM + "processorSpeed: " + ProcessorSpeed + Log.CLASS_END;
        }
    }
}
