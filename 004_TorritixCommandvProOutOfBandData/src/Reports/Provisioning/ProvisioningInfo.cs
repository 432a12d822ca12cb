using System;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.Provisioning
{
    public class ProvisioningInfo
    {
        public DateTime LastUpdated { get; set; }
        public ProvisioningMode Mode { get; set; }
        public string IpAddress { get; set; }
        public string Fqdn { get; set; }
        public DateTime ProvDT { get; set; }
        public bool Dns { get; set; }
        public bool HostInitiated { get; set; }
        public string HashData { get; set; }
        public HashAlgorithmType hashAlgorithm { get; set; }
        public bool IsDefault { get; set; }
        public string CaSerialNumber { get; set; }
        public bool TimeValidityPass { get; set; }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "lastUpdated: " + LastUpdated + Log.STR_DELIM + "mode: " + Mode + Log.STR_DELIM + "ipAddress: " + IpAddress + Log.STR_DELIM +
                "fqdn: " + Fqdn + Log.STR_DELIM + "provDT: " + ProvDT + Log.STR_DELIM + "dns: " + Dns + Log.STR_DELIM + "hostInitiated: " + HostInitiated + Log.STR_DELIM +
                "hashData: " + HashData + Log.STR_DELIM + "hashAlgorithm: " + hashAlgorithm + Log.STR_DELIM + "isDefault: " + IsDefault + Log.STR_DELIM +
                "caSerialNumber: " + CaSerialNumber + Log.STR_DELIM + "timeValidityPass: " + TimeValidityPass + Log.CLASS_END;
        }
    }
}
