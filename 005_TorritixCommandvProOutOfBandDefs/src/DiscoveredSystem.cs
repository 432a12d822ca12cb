using System;

namespace Torritix.Command.vProOutOfBand.Defs
{
    /// <summary>
    /// This class defines a discovered system.
    /// It consists of a host name, AMT version, IP address & a resolved flag.
    /// </summary>
    public class DiscoveredSystem
    {
        /// <summary>
        /// Host name of the discovered system
        /// </summary>
        public string HostName { get; set; }
        
        /// <summary>
        /// AMT version of the discovered system
        /// </summary>
        public string AmtVersion { get; set; }
        
        /// <summary>
        /// IP address of the discovered system
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Provisioned state of the discovered system
        /// </summary>
        public string Provisioned { get; set; }

        /// <summary>
        /// Model of the discovered system
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Service Tag of the discovered system
        /// </summary>
        public string ServiceTag { get; set; }

        /// <summary>
        /// Operating System on the discovered system
        /// </summary>
        public string OperatingSystem { get; set; }

        /// <summary>
        /// Resolved flag of the discovered system
        /// </summary>
        public bool Resolved { get; set; }

        /// <summary>
        /// Constructor which initializes a discovered system object
        /// </summary>
        /// <param name="hostName">The host name</param>
        /// <param name="amtVersion">The AMT version</param>
        /// <param name="ipAddress">The IP address</param>
        public DiscoveredSystem(string hostName, string amtVersion, string ipAddress, string model = "", string svctag = "", string os = "", string provisioned = "")
        {
            // Optional fields default to empty strings rather than null, so callers can
            // concatenate or display them without null checks.
            HostName = hostName;
            AmtVersion = amtVersion;
            IpAddress = ipAddress;
            Provisioned = provisioned;
            Model = model;
            ServiceTag = svctag;
            OperatingSystem = os;
            // A newly constructed system always starts as resolved; anything that finds a host
            // unresolved has to clear this flag after construction.
            Resolved = true;
        }
    }
}
