using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class HddInfo : HwInfo
    {
        public string HddModel { get; set; }
        public int HddSize { get; set; }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "hddModel: " + HddModel + Log.STR_DELIM + "hddSize: " + HddSize + Log.CLASS_END;
        }
    }
}
