using System;
using Torritix.Command.vProOutOfBand.Defs.Battery;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth
{
    public class BatteryInfo
    {
        public DateTime LastUpdated { get; set; }
        public string DeviceID { get; set; }
        public string ElementName { get; set; }
        public Chemistry chemistry { get; set; }
        public int DesignCapacity { get; set; }
        public int FullChargeCapacity { get; set; }
        public OperationalStatus OpStatus { get; set; }
        public HealthState healthState { get; set; }
        public EnabledState enabledState { get; set; }
        public RequestedState requestedState { get; set; }
        public BatteryStatus batteryStatus { get; set; }
        public ChargingStatus chargingStatus { get; set; }
        public int ChargeRemaining { get; set; }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "lastUpdated: " + LastUpdated + Log.STR_DELIM + "deviceID: " + DeviceID + Log.STR_DELIM + "elementName: " + ElementName + Log.STR_DELIM +
                "chemistry: " + chemistry + Log.STR_DELIM + "designCapacity: " + DesignCapacity + Log.STR_DELIM + "fullChargeCapacity: " + FullChargeCapacity + Log.STR_DELIM +
                "opStatus: " + OpStatus + Log.STR_DELIM + "healthState: " + healthState + Log.STR_DELIM + "enabledState: " + enabledState + Log.STR_DELIM +
                "requestedState: " + requestedState + Log.STR_DELIM + "batteryStatus: " + batteryStatus + Log.STR_DELIM + "chargingStatus: " + chargingStatus + Log.STR_DELIM +
                "chargeRemaining: " + ChargeRemaining + Log.CLASS_END;
        }
    }
}
