using System;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// What a report tells about the system it came from.
    /// </summary>
    public class SystemInfo
    {
        public string NetworkAddress { get; set; }
        public DateTime LastUpdated { get; set; }
        public string ServiceTag { get; set; }
        public string AssetTag { get; set; }
        public string HostName { get; set; }
        public string DomainName { get; set; }
        public string FirmwareVersion { get; set; }
        public string BiosVersion { get; set; }
        public string MachineModel { get; set; }
        public MachineType MachineType { get; set; }
        public string OsVersion { get; set; }

        public SystemInfo(Client client)
        {
            NetworkAddress = client.NetworkAddress;
        }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "networkAddress: " + NetworkAddress + Log.STR_DELIM + "lastUpdated: " + LastUpdated + Log.STR_DELIM +
                "serviceTag: " + ServiceTag + Log.STR_DELIM + "assetTag: " + AssetTag + Log.STR_DELIM + "hostName: " + HostName + Log.STR_DELIM +
                "domainName: " + DomainName + Log.STR_DELIM + "firmwareVersion: " + FirmwareVersion + Log.STR_DELIM + "biosVersion: " + BiosVersion + Log.STR_DELIM +
                "machineModel: " + MachineModel + Log.STR_DELIM + "machineType: " + MachineType + Log.STR_DELIM + "osVersion: " + OsVersion + Log.CLASS_END;
        }
    }
}
