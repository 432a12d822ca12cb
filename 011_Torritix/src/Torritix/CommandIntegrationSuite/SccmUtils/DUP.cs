using System;
using System.Xml;
using System.IO;
using Ionic.Zip;
using Torritix.CommonFramework.Logging;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Reads a vendor update package as a zip archive to decide whether it carries the monitoring
    /// agent or the configuration tool.
    /// </summary>
    class DUP
    {
        const string PACKAGE_XML_NAME = "package.xml";
        const string SCE_EXE_NAME = "cctk.exe";
        const string OMCI_SHORT = "OMCI";
        const string OMCI_LONG = "OpenManage Client Instrumentation";
        const string COMMAND_MONITOR = "COMMAND | MONITOR";

        /// <summary>
        /// dup file name with complete path
        /// </summary>
        private string DupFileName { get; set; }
        /// <summary>
        /// set the dupfilename
        /// </summary>
        /// <param name="dupFileName"></param>
        public DUP(string dupFileName)
        {
            DupFileName = dupFileName;
        }

        /// <summary>
        /// Gets the Dup package name.
        /// </summary>
        /// <returns>DUP package display name if available otherwise returns null.</returns>
        private string GetDupPackageName()
        {
            // Any error while reading the zip or its XML is logged and turned into a null name, so
            // callers see it as "not a valid package".
            try
            {
                using (ZipFile zip = ZipFile.Read(DupFileName))
                {
                    foreach (string name in zip.EntryFileNames)
                    {
                        // Only a top-level entry named exactly package.xml, case aside, is
                        // considered.
                        if (name.Equals(PACKAGE_XML_NAME, StringComparison.OrdinalIgnoreCase))
                        {
                            string tempDir = Path.GetTempPath();

                            // Extracts into the shared temp folder and overwrites any earlier
                            // package.xml there, so two concurrent reads can see each other's
                            // file.
                            zip.ExtractSelectedEntries("name = package.xml", null, tempDir, ExtractExistingFileAction.OverwriteSilently);
                            // A null resolver stops the XML load from fetching external entities
                            // or DTDs.
                            XmlDocument packageXml = new XmlDocument() { XmlResolver = null };

                            string packageXmlPath = Path.Combine(tempDir, PACKAGE_XML_NAME);

                            packageXml.Load(packageXmlPath);
                            var displayNodes = packageXml.SelectNodes("//Name/Display");
                            foreach (XmlNode displayNode in displayNodes)
                            {
                                string displayName = displayNode.InnerText;
                                Log.Write(LogLevelEnum.DEBUG, "SUTILS-GDN02", $"DUP Display Name: {displayName}");

                                // Returns the first Display node found; if none exists the loop
                                // ends and null is returned.
                                return displayName;
                            }
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-GDN01", $"An exception occurred: {exception.Message}");
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified file is present in zip.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        ///   <c>true</c> if the file is present; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFilePresentInZip(string fileName)
        {
            using (ZipFile zip = ZipFile.Read(DupFileName))
            {
                foreach (string name in zip.EntryFileNames)
                {
                    // Substring match on the lower-cased entry path, so "tools/cctk.exe" or
                    // "cctk.exe.bak" also count; the argument must already be lower case.
                    if (name.ToLower().Contains(fileName))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether this instance is valid OMCI dup.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if Dup package name contains keyword "COMMAND | MONITOR","OMCI" or "OpenManage Client";
        ///   otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidOMCIDup()
        {
            string dupName = GetDupPackageName();
            // A null or blank name is false; otherwise any of the three keywords anywhere in the
            // name, case ignored, is enough.
            var status = (!string.IsNullOrWhiteSpace(dupName) && (dupName.IndexOf(COMMAND_MONITOR, StringComparison.OrdinalIgnoreCase) >= 0
                                                                  || dupName.IndexOf(OMCI_SHORT, StringComparison.OrdinalIgnoreCase) >= 0
                                                                  || dupName.IndexOf(OMCI_LONG, StringComparison.OrdinalIgnoreCase) >= 0));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-IVO01", $"Is valid Torritix Command | Monitor DUP: {dupName} {status}");
            return status;
        }

        /// <summary>
        /// Determines whether this instance is valid CCTK dup.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if cctk self-contained exe file is present; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidCCTK_SCE()
        {
            if (IsFilePresentInZip(SCE_EXE_NAME))
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-IVC01", $"Is valid Self-Contained Executable file: true");
                return true;
            }

            Log.Write(LogLevelEnum.INFO, "SUTILS-IVC02", $"Is valid Self-Contained Executable file: false");
            return false;
        }
    }
}
