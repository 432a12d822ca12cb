using System;
using System.Collections.Generic;
using System.Xml;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// What CabUtils.GetCabInformation read from a driver cabinet's Manifest.xml: the catalog's
    /// Version and ReleaseID, the model, one CabDriverInformation per OS entry, and the manifest
    /// itself. A Release of an OS names its files in child elements with a SrcPath attribute, and
    /// may carry Name (the device), Version and Category attributes.
    /// </summary>
    public class CabInformation
    {
        public CabInformation(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public string ExtractedPath { get; set; }

        public string Version { get; set; }

        public string ReleaseID { get; set; }

        public string Model { get; set; }

        public string Platform { get; set; }

        public List<CabDriverInformation> CabDriverInformationList { get; set; }

        public XmlDocument ManifestXmlDocument { get; set; }

        public List<string> DriverCategories { get; set; }

        /// <summary>
        /// The WinPE drivers for the boot image: its architecture and its WinPE version, which is
        /// 2 to 5 for Windows 6.0 to 6.3 images and the Windows major version after that.
        /// </summary>
        public CabDriverInformation GetCabDriverInformation(BootImage bootImage)
        {
            int winPEVersion = bootImage.OSVersion.Major == 6 ? bootImage.OSVersion.Minor + 2 : bootImage.OSVersion.Major;
            CabDriverInformation cabDriverInformation = CabDriverInformationList.Find(x => x.OSType == "winpe" && x.OSVersion.Major == winPEVersion
                && string.Equals(x.Architecture, bootImage.Architecture, StringComparison.OrdinalIgnoreCase));
            if (cabDriverInformation == null)
            {
                throw new InvalidOperationException(string.Format("{0} holds no WinPE {1}.x drivers for {2}", FileName, winPEVersion, bootImage.Architecture));
            }
            return cabDriverInformation;
        }

        /// <summary>
        /// One entry per .inf file of the boot image's drivers: release ID, device, file name and version.
        /// </summary>
        public List<string[]> GetInfFileInformation(BootImage bootImage)
        {
            CabDriverInformation os = GetCabDriverInformation(bootImage);
            List<string[]> infFiles = new List<string[]>();
            string releases = string.Format("/Catalog/System[@Model='{0}']/OS[@Name='{1}' and @Arch='{2}']/Release", os.SystemModelName, os.OSName, os.Architecture);
            foreach (XmlElement release in ManifestXmlDocument.SelectNodes(releases))
            {
                foreach (XmlElement file in release.SelectNodes("*[@SrcPath]"))
                {
                    string srcPath = file.GetAttribute("SrcPath");
                    if (srcPath.EndsWith(".inf", StringComparison.OrdinalIgnoreCase))
                    {
                        infFiles.Add(new string[] { release.GetAttribute("ReleaseID"), release.GetAttribute("Name"), srcPath.Substring(srcPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1), release.GetAttribute("Version") });
                    }
                }
            }
            return infFiles;
        }

        public bool ContainsWinPE3xDrivers()
        {
            return ContainsWinPEDrivers(3);
        }

        public bool ContainsWinPE4xDrivers()
        {
            return ContainsWinPEDrivers(4);
        }

        public bool ContainsWinPE5xDrivers()
        {
            return ContainsWinPEDrivers(5);
        }

        private bool ContainsWinPEDrivers(int winPEMajorVersion)
        {
            return CabDriverInformationList.Exists(x => x.OSType == "winpe" && x.OSVersion.Major == winPEMajorVersion);
        }
    }
}
