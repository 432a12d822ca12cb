using System;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Defs.Reports
{
    /// <summary>
    /// Report item for a managed machine. Defines the general
    /// information applicable for all the managed machines
    /// </summary>
    public class ReportItem
    {
        /// <summary>
        /// Constructs the report item
        /// </summary>
        protected ReportItem() { }

        /// <summary>
        /// IP address of the managed machine
        /// </summary>
        public String NetworkAddress { get; set; }

        /// <summary>
        /// Service tag of the managed machine
        /// </summary>
        public String ServiceTag { get; set; }

        /// <summary>
        /// Asset tag of the managed machine
        /// </summary>
        public String AssetTag { get; set; }

        /// <summary>
        /// Host name of the managed machine
        /// </summary>
        public String HostName { get; set; }

        /// <summary>
        /// Domain name of the managed machine
        /// </summary>
        public String DomainName { get; set; }

        /// <summary>
        /// Firmware version of the managed machine
        /// </summary>
        public String FirmwareVersion { get; set; }

        /// <summary>
        /// BIOS version of the managed machine
        /// </summary>
        public String BiosVersion { get; set; }

        /// <summary>
        /// Machine model of the managed machine
        /// </summary>
        public String MachineModel { get; set; }

        /// <summary>
        /// Machine type of the managed machine
        /// </summary>
        public MachineType MachineType { get; set; }

        /// <summary>
        /// OS version of the managed machine
        /// </summary>
        public String OsVersion { get; set; }

        /// <summary>
        /// Builds a single log line wrapped in the logger's class markers, with fields separated by
        /// the logger's delimiter. Null properties print as nothing because string concatenation
        /// treats null as empty. Derived classes append their own fields to this text.
        /// </summary>
        public override string ToString()
        {
            // MachineType is an enum, so it prints by name, for example "Desktop", and not by
            // number. An undefined value prints as its number.
            return Log.CLASS_BEGIN + "networkAddress: " + NetworkAddress + Log.STR_DELIM +
                "serviceTag: " + ServiceTag + Log.STR_DELIM +
                "assetTag: " + AssetTag + Log.STR_DELIM +
                "hostName: " + HostName + Log.STR_DELIM +
                "domainName: " + DomainName + Log.STR_DELIM +
                "firmwareVersion: " + FirmwareVersion + Log.STR_DELIM +
                "biosVersion: " + BiosVersion + Log.STR_DELIM +
                "machineModel: " + MachineModel + Log.STR_DELIM +
                "machineType: " + MachineType + Log.STR_DELIM +
                "OsVersion: " + OsVersion + Log.CLASS_END;
        }
    }

    /// <summary>
    /// Report item for a provisioning report
    /// </summary>
    public class ProvisioningReportItem : ReportItem
    {
        /// <summary>
        /// Constructs the report item
        /// </summary>
        public ProvisioningReportItem() { }

        /// <summary>
        /// Last updated time stamp of the report
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Provisioning mode of the managed machine
        /// </summary>
        public ProvisioningMode Mode { get; set; }

        /// <summary>
        /// IP address of the managed machine
        /// </summary>
        public String IpAddress { get; set; }

        /// <summary>
        /// FQDN name of the managed machine
        /// </summary>
        public String Fqdn { get; set; }

        /// <summary>
        /// Provisioned date time of the machine
        /// </summary>
        public DateTime ProvisionedDateTime { get; set; }

        /// <summary>
        /// Flag defining if the host was provisioned with DNS
        /// </summary>
        public bool Dns { get; set; }

        /// <summary>
        /// Flag defining if the host was provisioned host initiated
        /// </summary>
        public bool HostInitiated { get; set; }

        /// <summary>
        /// Hash data of host Certificate
        /// </summary>
        public String HashData { get; set; }

        /// <summary>
        /// Hash algorithm used for the host certificate's hash
        /// </summary>
        public HashAlgorithmType HashAlgorithm { get; set; }

        /// <summary>
        /// Flag defining if the host was provisioned with a default (Torritix signed) AMT certificate
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// CA serial number of the host Certificate
        /// </summary>
        public String CaSerialNumber { get; set; }

        /// <summary>
        /// Flag defining whether if the host certificate's time validity has passed
        /// </summary>
        public bool TimeValidityPass { get; set; }

        /// <summary>
        /// Extends the base text with provisioning fields. Because the base text already ends with
        /// CLASS_END, the result carries two end markers, and CLASS_BEGIN appears only once, from
        /// the base.
        /// </summary>
        public override string ToString()
        {
            // DateTime values here use the current culture's default format. The same timestamp
            // can therefore print differently on machines with different regional settings.
            return base.ToString() + Log.STR_DELIM +
                "lastUpdated: " + LastUpdated + Log.STR_DELIM +
                "ipAddress: " + IpAddress + Log.STR_DELIM +
                "fqdn: " + Fqdn + Log.STR_DELIM +
                "provDT: " + ProvisionedDateTime + Log.STR_DELIM +
                "dns: " + Dns + Log.STR_DELIM +
                "hostInitiated: " + HostInitiated + Log.STR_DELIM +
                "hashData: " + HashData + Log.STR_DELIM +
                "hashAlgorithm: " + HashAlgorithm + Log.STR_DELIM +
                "isDefault: " + IsDefault + Log.STR_DELIM +
                "caSerialNumber: " + CaSerialNumber + Log.STR_DELIM +
                "timeValidityPass: " + TimeValidityPass +
                Log.CLASS_END;
        }
    }

    /// <summary>
    /// Report item for a battery health report
    /// </summary>
    public class BatteryHealthReportItem : ReportItem
    {
        /// <summary>
        /// Constructs the report item
        /// </summary>
        public BatteryHealthReportItem() { }

        /// <summary>
        /// Last updated time stamp of the report
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Battery index of the managed machine
        /// </summary>
        public int BatteryIndex { get; set; }

        /// <summary>
        /// Device id of the battery
        /// </summary>
        public String DeviceID { get; set; }

        /// <summary>
        /// Element name of the battery
        /// </summary>
        public String ElementName { get; set; }

        /// <summary>
        /// Chemistry of the battery
        /// </summary>
        public Battery.Chemistry Chemistry { get; set; }

        /// <summary>
        /// Design capacity of the battery
        /// </summary>
        public int DesignCapacity { get; set; }

        /// <summary>
        /// Full charge capacity of the battery
        /// </summary>
        public int FullChargeCapacity { get; set; }

        /// <summary>
        /// Battery operational status
        /// </summary>
        public Battery.OperationalStatus OpStatus { get; set; }

        /// <summary>
        /// Health state of the battery
        /// </summary>
        public Battery.HealthState HealthState { get; set; }

        /// <summary>
        /// Enabled state of the battery
        /// </summary>
        public Battery.EnabledState EnabledState { get; set; }

        /// <summary>
        /// Requested state of the battery
        /// </summary>
        public Battery.RequestedState RequestedState { get; set; }

        /// <summary>
        /// Battery status of the battery
        /// </summary>
        public Battery.BatteryStatus BatteryStatus { get; set; }

        /// <summary>
        /// Charging status of the battery
        /// </summary>
        public Battery.ChargingStatus ChargingStatus { get; set; }
        

        /// <summary>
        /// Charge remaining of the battery
        /// </summary>
        public int ChargeRemaining { get; set; }

        /// <summary>
        /// Extends the base text with battery fields. The Battery enums print by name when defined
        /// and by number otherwise, for example an out-of-range HealthState value of 7 prints as
        /// "7".
        /// </summary>
        public override string ToString()
        {
            // The capacities and the remaining charge print as raw integers, with no units or
            // percentage added here.
            return base.ToString() + Log.STR_DELIM +
                "lastUpdated: " + LastUpdated + Log.STR_DELIM +
                "batteryIndex: " + BatteryIndex + Log.STR_DELIM +
                "deviceID: " + DeviceID + Log.STR_DELIM +
                "elementName: " + ElementName + Log.STR_DELIM +
                "chemistry: " + Chemistry + Log.STR_DELIM +
                "designCapacity: " + DesignCapacity + Log.STR_DELIM +
                "fullChargeCapacity: " + FullChargeCapacity + Log.STR_DELIM +
                "opStatus: " + OpStatus + Log.STR_DELIM +
                "healthState: " + HealthState + Log.STR_DELIM +
                "enabledState: " + EnabledState + Log.STR_DELIM +
                "requestedState: " + RequestedState + Log.STR_DELIM +
                "batteryStatus: " + BatteryStatus + Log.STR_DELIM +
                "chargingStatus: " + ChargingStatus + Log.STR_DELIM +
                "chargeRemaining: " + ChargeRemaining +
                Log.CLASS_END;
        }
    }

    /// <summary>
    /// Report item for an Intel manageability report
    /// </summary>
    public class IntelManageabilityReportItem : ReportItem
    {
        /// <summary>
        /// Constructs the report item
        /// </summary>
        public IntelManageabilityReportItem() { }

        /// <summary>
        /// Last updated time stamp of the report
        /// </summary>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Management type of the managed machine
        /// </summary>
        public ManagementType ManagementType { get; set; }

        /// <summary>
        /// User consent type of the managed machine
        /// </summary>
        public UserConsent UserConsent { get; set; }

        /// <summary>
        /// User consent timeout for the managed machine
        /// </summary>
        public int UserConsentTimeout { get; set; }

        /// <summary>
        /// KVM enabled flag of the managed machine
        /// </summary>
        public Boolean KVMEnabled { get; set; }

        /// <summary>
        /// SOL enabled flag of the managed machine
        /// </summary>
        public Boolean SolEnabled { get; set; }

        /// <summary>
        /// IDE-R enabled flag of the managed machine
        /// </summary>
        public Boolean IderEnabled { get; set; }

        /// <summary>
        /// Power package of the managed machine
        /// </summary>
        public String PowerPackage { get; set; }

        /// <summary>
        /// Extends the base text with manageability fields. The flags print as "True" or "False",
        /// and the timeout prints as a bare integer with no unit.
        /// </summary>
        public override string ToString()
        {
            // UserConsent prints by enum name, so None, KVM or All shows up rather than 0, 1 or 2.
            return base.ToString() + Log.STR_DELIM +
                "lastUpdated: " + LastUpdated + Log.STR_DELIM +
                "managementType: " + ManagementType + Log.STR_DELIM +
                "userConsent: " + UserConsent + Log.STR_DELIM +
                "userConsentTimeout: " + UserConsentTimeout + Log.STR_DELIM +
                "kvmEnabled: " + KVMEnabled + Log.STR_DELIM +
                "solEnabled: " + SolEnabled + Log.STR_DELIM +
                "iderEnabled: " + IderEnabled + Log.STR_DELIM +
                "powerPackage: " + PowerPackage +
                Log.CLASS_END;
        }
    }
}
