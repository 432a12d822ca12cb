using System;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// One OS entry of a driver cabinet's manifest (/Catalog/System/OS), with the system it belongs to.
    /// OSType is "winpe" for boot image drivers; OSVersion is the OS's MajorVersion.MinorVersion.
    /// </summary>
    public class CabDriverInformation
    {
        public string OSType { get; set; }

        public string OSName { get; set; }

        public Version OSVersion { get; set; }

        public string Architecture { get; set; }

        public string SystemId { get; set; }

        public string SystemModelName { get; set; }
    }
}
