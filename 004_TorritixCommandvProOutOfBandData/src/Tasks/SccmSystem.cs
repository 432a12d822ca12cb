/*
 * Holds one system's host, domain and descriptive details, plus whether it was resolved, and
 * builds a dotted network address from host and domain.
 */
using System;
using Microsoft.Win32;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class SccmSystem
    {
        ///
        /// <summary>
        /// Properties
        /// </summary> 
        ///
        public string HostName {get; set;}
        public string DomainName {get; set;}
        public string Model {get; set;}
        public string ServiceTag {get; set;}
        public string OSName {get; set;}
        public bool Resolved {get; set;}
        // Composite of the host name and the domain name for quick access later.
        public string NetworkAddress {
            get {
                if (!String.IsNullOrEmpty(DomainName)) {
                    return HostName + "." + DomainName;
                } else {
                    return HostName;
                }
            }
        }

        ///
        /// <summary>
        /// Constructors
        /// </summary>
        public SccmSystem(String hostName, String domainName) {
            HostName = hostName;
            DomainName = domainName;
            Resolved = true;
        }

        /// <summary>
        /// Chains to the two-argument constructor, which sets Resolved to true, then overwrites it
        /// with the given value.
        /// </summary>
        public SccmSystem(String hostName, String domainName, Boolean resolved) : this(hostName, domainName) {
            Resolved = resolved;
        }

        /// <summary>
        /// Does not chain, and sets Resolved to true directly like the two-argument form.
        /// </summary>
        public SccmSystem(String hostName, String domainName, String model, String serviceTag, String osName) {
            HostName = hostName;
            DomainName = domainName;
            Model = model;
            ServiceTag = serviceTag;
            OSName = osName;           
            Resolved = true;
        }
    }

}
