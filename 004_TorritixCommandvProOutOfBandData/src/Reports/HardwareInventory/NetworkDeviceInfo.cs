using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class NetworkDeviceInfo : HwInfo
    {
        public string DeviceID { get; set; }
        /// <summary>
        /// A Defs.NetworkLinkTech value.
        /// </summary>
        public int LinkTechnology { get; set; }
        public int MaxSpeed { get; set; }
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM + "deviceID: " + DeviceID + Log.STR_DELIM + "linkTechnology: " + LinkTechnology + Log.STR_DELIM +
                "maxSpeed: " + MaxSpeed + Log.STR_DELIM + "macAddress: " + MacAddress + Log.STR_DELIM + "ipAddress: " + IpAddress + Log.CLASS_END;
        }
    }
}
