/*
 * Imports driver CAB files into Configuration Manager as driver packages. GetCabInformation
 * extracts the CAB's manifest XML and turns it into a CabInformation holding version, release ID,
 * model, one CabDriverInformation per OS child node and the distinct driver categories.
 * GetDriverPackages turns the selected entries into DriverPackage descriptions with source paths
 * on the site share. The public CreateDriverPackages then extracts the matching folders into a
 * temp directory, copies them to that share and deletes the temp copy. It builds XML action nodes
 * from the string templates, feeds them to the SCCM object installer to create the folder, package
 * and driver objects, and finally distributes the content. The extraction handlers share instance
 * state (file counters, the manifest name, the BackgroundWorker and the CAB name), so calls on one
 * instance affect each other's progress figures and manifest path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;  // Contains the BackgroundWorker
using Torritix.CommandIntegrationSuite.SccmUtils;
using System.IO;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.SccmUtils.CabinetFile;
using Torritix.CommonFramework.Logging;
using System.Text.RegularExpressions;
using static Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.SccmObjectInstaller;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Torritix Drives CAB Utility class
    /// </summary>
    public class CabUtils
    {
        /// <summary>
        /// Matches an INF line of the form CatalogFile[.suffix] = name.cat and captures the catalog
        /// file name in the "catfile" group; for example "CatalogFile.NTamd64 = netdrv.cat ;
        /// signed" yields "netdrv.cat". It is used with IgnoreCase and Multiline, so ^ and $ anchor
        /// on each line of the whole INF text.
        /// </summary>
        private const string STRING_REGEX_CATALOG_FILE = @"^\s*(CatalogFile(.nt|.ntx86|.ntia64|.ntamd64){0,1})\s*=[^\w-]*(?<catfile>[\w-]+\.cat).*$";

        /// <summary>
        /// Defines the Driver Package template content to be added to the driver package xml file.
        /// </summary>
        private const string DRIVER_PACKAGE_XML_TEMPLATE = @"<DriverPackage Action=""Create"" ID=""%ID%"">
                                                                <Name>%NAME%</Name>
                                                                <Manufacturer>Torritix</Manufacturer>
                                                                <Description>%DESCRIPTION%</Description>
                                                                <Version>%VERSION%</Version>
                                                                <PackageType>DRIVER</PackageType>
                                                                <PkgSourcePath>%PACKAGE_SOURCE_PATH%</PkgSourcePath>
                                                                <Folder Action=""Create"" FolderName=""%FOLDER_NAME%"" />
                                                            </DriverPackage>";


        /// <summary>
        /// Defines the Driver-Category template content to be added to the driver package xml file.
        /// </summary>
        private const string CATEGORIES_XML_TEMPLATE = @"<Category Action=""Create"" CategoryName=""%CATEGORY_NAME%"" />";


        /// <summary>
        /// Defines the Driver(Inf) template content to be added to the driver package xml file.
        /// </summary>
        private const string INF_XML_TEMPLATE = @"<Driver Action=""CreateFromInf"" ID=""%ID%"">
                                                               <INFFile>%INF_FILE%</INFFile>
                                                               <DriverPath IsRelative=""false"">%DRIVER_PATH%</DriverPath>
                                                               %CATEGORIES%
                                                               <DriverPackage Action=""Create"" PackageID=""%PACKAGE_ID%"" />
                                                               <Folder Action=""Create"" FolderName=""%FOLDER_NAME%"" />
                                                           </Driver>";

        /// <summary>
        /// Defines the Driver(Oem) template content to be added to the driver package xml file.
        /// </summary>
        private const string OEM_XML_TEMPLATE = @"<Driver Action=""CreateFromOem"" ID=""%ID%"">
                                                               <OEMFile>%OEM_FILE%</OEMFile>
                                                               <DriverPath IsRelative=""false"">%DRIVER_PATH%</DriverPath>
                                                               %CATEGORIES%
                                                               <DriverPackage Action=""Create"" PackageID=""%PACKAGE_ID%"" />
                                                               <Folder Action=""Create"" FolderName=""%FOLDER_NAME%"" />
                                                           </Driver>";

        /// <summary>
        /// Defines the Driver Folder template content to be added to the driver package xml file.
        /// </summary>
        private const string FOLDER_XML_TEMPLATE = @"<Folder Action=""Create"" ID=""%FOLDER_ID%"">
                                                               <Name>%FOLDER_NAME%</Name>
                                                               <ObjectType>%OBJECT_TYPE%</ObjectType>
                                                           </Folder>";
        /// <summary>
        /// Selects which driver template a node is built from; the node builders take it as a
        /// parameter, while the INF and OEM paths each call their own builder.
        /// </summary>
        public enum DriverType
        {
            /// <summary>
            /// INF-based drivers, imported with the CreateFromInf action.
            /// </summary>
            Inf = 0,
            /// <summary>
            /// OEM-file-based drivers, imported with the CreateFromOem action.
            /// </summary>
            Oem = 1
        }

        /// <summary>
        /// Name part of the CAB path, set by ExtractAllFromCab so the extract-before handler can
        /// show which CAB is being unpacked in its progress messages.
        /// </summary>
        private string _CabFileNameOnly = String.Empty;
        /// <summary>
        /// The Background Worker variable for Cab Extraction
        /// </summary>
        private BackgroundWorker _BackgroundWorkerInstance;
        /// <summary>
        /// Worker the extract-before handler reports progress through; it is set on each
        /// ExtractAllFromCab call, and progress is skipped while it is null.
        /// </summary>
        public BackgroundWorker BackgroundWorkerInstance
        {
            get { return _BackgroundWorkerInstance; }
            set { _BackgroundWorkerInstance = value; }
        }

        /// <summary>
        /// CabFileNameOnly variable
        /// </summary>
        public string CabFileNameOnly
        {
            get { return _CabFileNameOnly; }
            set { _CabFileNameOnly = value; }
        }

        /// <summary>
        /// Upper bound of the progress range used during extraction. The default is 90, but
        /// ExtractAllFromCab overwrites it with its argument, and CreateDriverPackages passes 100.
        /// </summary>
        private int _ExtractionPercentage = 90;
        /// <summary>
        /// The ExtractionPercentage variable
        /// </summary>
        public int ExtractionPercentage
        {
            get { return _ExtractionPercentage; }
            set { _ExtractionPercentage = value; }
        }

        /// <summary>
        /// Path of the manifest inside the CAB as found by the FileFound handler during
        /// ExtractFileFromCab; it keeps its value between calls on the same instance.
        /// </summary>
        private string _CabManifestFileName = String.Empty;
        /// <summary>
        /// The CabManifestFileName variable
        /// </summary>
        public string CabManifestFileName
        {
            get { return _CabManifestFileName; }
            set { _CabManifestFileName = value; }
        }

        /// <summary>
        /// Counter appended to every generated driver node ID and incremented after each node is
        /// built, so two drivers with the same release ID and file name still get distinct IDs
        /// within this instance.
        /// </summary>
        private int UniqueBit = 0;

        /// <summary>
        /// WQL connection to the site server, used for the site code and server name lookups, for
        /// the object installer, for package lookup and deletion, and for distribution point work.
        /// </summary>
        public Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine.WqlConnectionManager Connection;

        /// <summary>
        /// The FilesFoundInCabFile variable.
        /// </summary>
        protected Int32 _FilesFoundInCabFile;

        /// <summary>
        /// The FilesExtractedFromCabFile variable.
        /// </summary>
        protected Int32 _FilesExtractedFromCabFile;

        /// <summary>
        /// Stores the connection only; nothing is read from it until a method needs site data or
        /// the installer.
        /// </summary>
        public CabUtils(WqlConnectionManager Connection)
        {
            this.Connection = Connection;
        }

        /// <summary>
        /// Gets the Torritix installation folder where the CAB files are stored.
        /// </summary>
        private string TorritixInstallationFolder
        {
            // Builds the client deployment folder by appending a fixed relative path to the
            // console's AdminUI directory, which is assumed to end with a separator because plain
            // string concatenation is used.
            get
            {
                SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
                var deploymentFolderPath = (@"XmlStorage\Extensions\bin\Deployment\Torritix\Client\");
                var torritixInstallationFolderPath = IntegrationKitUtilities.GetAdminUIDir() + deploymentFolderPath;
                Log.Write(LogLevelEnum.INFO, "SUTILS-DIF01", string.Format("Torritix installation folder: {0} ", torritixInstallationFolderPath));

                return torritixInstallationFolderPath;
            }           
        }

        /// <summary>
        /// Determines if file is a system Cab
        /// </summary>
        /// <param name="cabFileName"></param>
        /// <returns></returns>
        public Boolean IsSystemCAB(string cabFileName)
        {
            // Returns false as soon as any OS node under /Catalog/System has a Type attribute
            // exactly equal to "winpe", using a case-sensitive comparison; otherwise it returns
            // true, including when there are no OS nodes at all.
            Log.Write(LogLevelEnum.INFO, "SUTILS-ISC01", string.Format("Checking for system CAB: {0} ", cabFileName));
            bool isValidCabFile = true; ;
            string tempDirectory = String.Empty;

            try
            {
                tempDirectory = CreateTempDirectory();
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-ISC02", string.Format("An exception occurred: {0}  ", e.Message));
            }

            // Extracts only the manifest from the CAB into the temp folder and gets back the full
            // path of the extracted manifest for loading.
            string manifestFilePath = ExtractFileFromCab(cabFileName, tempDirectory, global::Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.ManifestFileName);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(manifestFilePath);

            XmlNodeList osNodes;
            // Only OS elements directly under System are checked; OS nodes without a Type
            // attribute are ignored.
            osNodes = doc.SelectNodes("/Catalog/System/OS");
            foreach (XmlNode os in osNodes)
            {
                if (os.Attributes["Type"] != null)
                {
                    String cabType = os.Attributes["Type"].Value;

                    if (cabType.Equals("winpe"))
                    {
                        Log.Write(LogLevelEnum.ERROR, "SUTILS-ISC03", "Trying to import system CAB");
                        isValidCabFile = false;
                        return isValidCabFile;
                    }
                }
            }
            
            Log.Write(LogLevelEnum.INFO, "SUTILS-ISC04", string.Format("Is file a valid System CAB: {0} ", isValidCabFile));
            return isValidCabFile;
        }

        /// <summary>
        /// Checks if the driver CAB file is valid
        /// </summary>
        /// <param name="manifestXmlDoc"></param>
        /// <returns></returns>
        private bool IsDriverCabValid(XmlDocument manifestXmlDoc)
        {
            // A manifest counts as valid when it has at least one /Catalog/System/OS element. Any
            // XPath exception is logged and yields false, so callers only ever see a boolean.
            bool isValidCabFile = false;
            try
            {
                // Check for Model and Driver Categories information
                XmlNodeList targetOSNodes = manifestXmlDoc.SelectNodes("/Catalog/System/OS");
                if (targetOSNodes == null || targetOSNodes.Count == 0)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-IDC01", "No OS information found in cab manifest file");
                }
                else
                {
                    isValidCabFile = true;
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-IDC02", "An exception occurred: " + e.Message);
            }
            return isValidCabFile;
        }

        /// <summary>
        /// Retrieves list of architectures supported by the driver cab file
        /// </summary>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public List<string> GetSupportedArchitectures(List<CabDriverInformation> cabListBasedonModel)
        {
            // Collects the distinct architectures across the given entries and sorts them; for
            // example entries with x64, x86, x64 give [x64, x86].
            Log.Write(LogLevelEnum.INFO, "SUTILS-GSA11", "Retrieve supported architectures");
            if (cabListBasedonModel == null)
            {
                throw new ArgumentNullException("Cab Information is null.");
            }

            List<string> architectures = new List<string>();
            // List architectures supported from model based on criteria.
            foreach (CabDriverInformation cabDriverInformation in cabListBasedonModel)
            {
                // List.Contains is ordinal and case-sensitive, so "X64" and "x64" are kept as two
                // separate entries.
                if (!architectures.Contains(cabDriverInformation.Architecture))
                {
                    architectures.Add(cabDriverInformation.Architecture);
                }
            }
            if (architectures.Count > 1)
                architectures.Sort();

            string archs = String.Join(", ", architectures.ToArray());

            Log.Write(LogLevelEnum.INFO, "SUTILS-GSA12", string.Format("Supported architectures: {0} ", archs));
            return architectures;
        }

        /// <summary>
        /// Retrieves list of architectures supported by the driver cab file
        /// </summary>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public List<string> GetSupportedArchitectures(CabInformation cabInformation)
        {
            // Unlike the list overload, this one keeps duplicates: entries x64, x86, x64 give
            // [x64, x64, x86] after sorting.
            Log.Write(LogLevelEnum.INFO, "SUTILS-GSA01", "Retrieve supported architectures");
            if (cabInformation == null)
            {
                throw new ArgumentNullException("Cab Information is null.");
            }

            List<string> architectures = new List<string>();

            foreach (CabDriverInformation cabDriverInformation in cabInformation.CabDriverInformationList)
            {
                // List architectures supported by each OS.
                architectures.Add(cabDriverInformation.Architecture);
            }
            if (architectures.Count > 1)
                architectures.Sort();

            string archs = String.Join(", ", architectures.ToArray());

            Log.Write(LogLevelEnum.INFO, "SUTILS-GSA02", string.Format("Supported architectures: {0} ", archs));
            return architectures;
        }

        /// <summary>
        /// Retrieves system cab file information
        /// </summary>
        /// <param name="cabFileName"></param>
        /// <returns></returns>
        public CabInformation GetCabInformation(string cabFileName)
        {
            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI01", string.Format("Retrieve CAB information from: {0} ", cabFileName));

            // The file name is checked before any temp directory is created, so a null or empty
            // argument leaves nothing behind on disk.
            if (String.IsNullOrEmpty(cabFileName))
            {
                throw new ArgumentException("CAB Filename is null or empty.");
            }

            // Unlike IsSystemCAB, a failure to create the temp directory here propagates to the
            // caller.
            string tempDirectory = CreateTempDirectory();    
            List<CabDriverInformation> cabDriverInfolist = new List<CabDriverInformation>();

            string manifestFilePath = ExtractFileFromCab(cabFileName, tempDirectory, global::Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.ManifestFileName);

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The whole manifest is held in memory from this point on, which is why the temp
            // directory can be deleted before the document is examined.
            doc.Load(manifestFilePath);

            // Delete the temp directory before returning
            RecursiveDeleteDirectory(tempDirectory);
            if (!IsDriverCabValid(doc))
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-GCI03", string.Format("Invalid CAB file: {0} ", cabFileName));
                throw new Exception("Error - Invalid CAB: " + cabFileName);
            }
            CabInformation cabInformation = new CabInformation(cabFileName);       
            // The site code and server name come from the connection's named values; both must be
            // non-empty, or the CAB is rejected with an exception.
            var siteCode = (string)this.Connection.NamedValueDictionary["ConnectedSiteCode"];
            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI04", string.Format("SCCM Site code: {0} ", siteCode));
            var serverName = (string)this.Connection.NamedValueDictionary["ServerName"];
            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI05", string.Format("SCCM Server name: {0} ", serverName));

            if (String.IsNullOrEmpty(siteCode) || String.IsNullOrEmpty(serverName))
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-GCI06", string.Format("Invalid cab file: {0} ", cabFileName));
                throw new Exception("Error - Invalid Cab: " + cabFileName);
            }

            // Builds the UNC root of the site install share; for example server "cm01" and site
            // "ABC" give \\cm01\SMS_ABC\.
            string sccmInstallPath = "\\\\" + serverName + "\\SMS_" + siteCode + "\\";
            // The extraction target is the site share, then the OS driver package folder from
            // resources, then the CAB name without its extension. For example,
            // C:\cabs\M1-win10.cab ends in ...\M1-win10. This becomes ExtractedPath, the base for
            // the package source paths and the INF lookups.
            string extractedTorritixSystemCabsPath = Path.Combine(Path.Combine(sccmInstallPath, global::Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.OSDriverPackageFolderPath), Path.GetFileNameWithoutExtension(cabFileName));

            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI07", string.Format("CAB Extraction Path: {0} ", extractedTorritixSystemCabsPath));

            cabInformation.ExtractedPath = extractedTorritixSystemCabsPath;         
            // Version and ReleaseID are required attributes of the Catalog root, and Model is
            // required on the first System element; if any is missing, the attribute indexer
            // returns null and reading Value throws.
            cabInformation.Version = doc.SelectSingleNode(@"/Catalog").Attributes["Version"].Value;
            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI08", string.Format("CAB Version: {0} ", cabInformation.Version));
            cabInformation.ReleaseID = doc.SelectSingleNode(@"/Catalog").Attributes["ReleaseID"].Value;
            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI09", string.Format("CAB Release ID: {0} ", cabInformation.ReleaseID));
            cabInformation.Model = doc.SelectSingleNode(@"/Catalog/System").Attributes["Model"].Value;
            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI10", string.Format("CAB Model: {0} ", cabInformation.Model));
            XmlNodeList targetOSNodes = doc.SelectNodes(@"/Catalog/System");
            // Platform is the Model attribute of the first System node, the same value as Model;
            // later code uses it as the first folder level and as a category.
            cabInformation.Platform = targetOSNodes[0].Attributes["Model"].Value;

            Log.Write(LogLevelEnum.INFO, "SUTILS-GCI11", string.Format("CAB Platform: {0} ", cabInformation.Platform));

            // Iterate over all the systems in the CAB manifest.
            CabDriverInformation cabDriverInformation = null;
            // Each System element may hold several child nodes. Every child node (not only OS
            // elements) becomes one CabDriverInformation, tagged with its parent's SystemID and
            // Model.
            foreach (XmlNode node in doc.SelectNodes(@"/Catalog/System"))
            {
                // Placed in a seperate loop as there might be more than one OS node for a system node.
                foreach (XmlNode onCabInfo in node.ChildNodes)
                {
                    cabDriverInformation = new CabDriverInformation();
                    if (onCabInfo.Attributes["Type"] != null)
                    {
                        cabDriverInformation.OSType = onCabInfo.Attributes["Type"].Value;
                    }
                    else
                    {
                        // A child without a Type attribute is treated as a "winpe" entry.
                        cabDriverInformation.OSType = "winpe";
                    }

                    cabDriverInformation.OSName = onCabInfo.Attributes["Name"].Value;
                    // The version is built from MajorVersion and MinorVersion; for example "10"
                    // and "0" give Version 10.0. A non-numeric value makes the Version constructor
                    // throw.
                    cabDriverInformation.OSVersion = new Version(onCabInfo.Attributes["MajorVersion"].Value + "." + onCabInfo.Attributes["MinorVersion"].Value);
                    cabDriverInformation.Architecture = onCabInfo.Attributes["Arch"].Value;
                    // A missing SystemID or Model on the System element falls back to an empty
                    // string rather than throwing.
                    cabDriverInformation.SystemId = ((node.Attributes["SystemID"] == null) ? String.Empty : node.Attributes["SystemID"].Value);
                    cabDriverInformation.SystemModelName = ((node.Attributes["Model"] == null) ? String.Empty : node.Attributes["Model"].Value);

                    cabDriverInfolist.Add(cabDriverInformation);

                }
            }



            // Get OS information
            if (cabDriverInformation != null)
            {
                // Only the last entry built by the loop is logged here; the full list is stored on
                // the result below.
                Log.Write(LogLevelEnum.INFO, "SUTILS-GCI12", "Supported OS Information ");
                Log.Write(LogLevelEnum.INFO, "SUTILS-GCI13", string.Format("OS Name: {0} ", cabDriverInformation.OSName));
                Log.Write(LogLevelEnum.INFO, "SUTILS-GCI14", string.Format("OS Version: {0} ", cabDriverInformation.OSVersion));
            } 
            else
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-GCI16", "No supported OS Information ");
            }

            // Set the cabInformation for driver cab file
            cabInformation.CabDriverInformationList = cabDriverInfolist;
            // The parsed document is kept on the result so GetDriverPackages and SetDriverCategory
            // can query it later without re-extracting the CAB.
            cabInformation.ManifestXmlDocument = doc;
            cabInformation.DriverCategories =  new List<string>();

            // Add all driver categories from Driver Category File
            foreach (XmlNode onCabInfo in doc.SelectSingleNode ("/Catalog/System/OS"))
            {
                // Enumerating an XmlNode walks its child nodes, so this visits the children of the
                // first OS element only and collects Category values from Release elements beneath
                // each child.
                foreach (XmlNode aNode in onCabInfo.SelectNodes("Release"))
                {
                    if (aNode.Attributes["Category"] != null)
                    {
                        string cat = aNode.Attributes["Category"].Value;
                        // Categories are de-duplicated with an ordinal, case-sensitive comparison.
                        if (!cabInformation.DriverCategories.Contains(cat))
                            cabInformation.DriverCategories.Add(cat);
                    }
                }
            }
            Log.Write(LogLevelEnum.ERROR, "SUTILS-GCI15", "Successfully retrieved CAB information");


            return cabInformation;
        }

        #region Utility Methods

        /// <summary>
        /// Copies a directory with all its files and subdirectories to the destination
        /// </summary>
        /// <param name="srcDir">The dir to copy</param>
        /// <param name="destDir">The destination dir</param>
        public void CopyDirectory(string srcDir, string destDir)
        {
            try
            {
                // Forces a trailing separator so plain concatenation with entry names below gives
                // proper child paths. An empty destDir makes the index expression throw, and that
                // exception is logged and rethrown like any other.
                if (destDir[destDir.Length - 1] != Path.DirectorySeparatorChar)
                {
                    destDir = destDir + Path.DirectorySeparatorChar;
                }

                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }

                // Returns both files and subfolders; each entry is classified by Directory.Exists
                // so that folders recurse and files are copied.
                String[] fileSystemEntries = Directory.GetFileSystemEntries(srcDir);
                foreach (string fileSystemEntry in fileSystemEntries)
                {
                    if (Directory.Exists(fileSystemEntry))
                    {
                        CopyDirectory(fileSystemEntry, destDir + Path.GetFileName(fileSystemEntry));
                    }
                    else
                    {
                        // Existing files at the destination are overwritten.
                        File.Copy(fileSystemEntry, destDir + Path.GetFileName(fileSystemEntry), true);
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged here and rethrown unchanged, so every level of the
                // recursion logs the same error once as it unwinds.
                Log.Write(LogLevelEnum.ERROR, "SUTILS-CDI01", string.Format("Failed to copy: {0} ", e.Message));
                throw;
            }
        }

        /// <summary>
        /// Method to Recursively Delete a Directory Structure 
        /// </summary>
        /// <param name="path"></param>
        public void RecursiveDeleteDirectory(string path)
        {
            try
            {
                // A path that does not exist is a silent no-op, so callers may call this without
                // checking first.
                if (System.IO.Directory.Exists(path))
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-RDD01", string.Format("Deleting existing temporary directory: {0} ", path));
                    System.IO.Directory.Delete(path, true);
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-RDD02", "Successfully deleted temporary directory");
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-RDD03", string.Format("Failed to delete the directory: {0} ", path));
                // Any delete failure is wrapped in a plain Exception that carries the path and the
                // original message; the original exception type is not preserved.
                throw new Exception("Failed to delete temporary directory: " + path + System.Environment.NewLine + e.Message);
            }
        }


        /// <summary>
        /// Creates a temporary directory.
        /// </summary>
        /// <returns>Temporary directory path</returns>
        public string CreateTempDirectory()
        {
            // Create a temp folder and test that it actually exists.
            string tempFolder = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName());
            // The folder name is the random file name with its extension removed, placed under the
            // user's temp path.
            string tempDirectory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), tempFolder);
            Log.Write(LogLevelEnum.INFO, "SUTILS-CTD01", string.Format("Creating temporary directory: {0} ", tempDirectory));
            // CreateDirectory succeeds when the folder already exists; the existence check after
            // it is a second guard before the path is returned.
            System.IO.Directory.CreateDirectory(tempDirectory);
            if (!System.IO.Directory.Exists(tempDirectory))
            {
                if (System.IO.Directory.CreateDirectory(tempDirectory) == null)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-CTD02", string.Format("Unable to create temp folder: {0} ", tempDirectory));
                    throw new Exception("Unable to create temp folder: " + tempDirectory);
                }
            }

            return tempDirectory;
        }

        /// <summary>
        /// Extracts the specified DUP into the extract root path provided.
        /// </summary>
        /// <param name="dupPath">.exe</param>
        /// <param name="extractRootPath"></param>
        public void ExtractDUP(string dupPath, string extractRootPath)
        {
            // Create the extraction folder, if necessary.
            if (!System.IO.Directory.Exists(extractRootPath) &&
                System.IO.Directory.CreateDirectory(extractRootPath) == null)
            {
                // The folder is only created when it is missing, and an existing folder is reused
                // as it is.
                throw new Exception("Could not create extraction folder: " + extractRootPath);
            }

            // Runs the package executable with /s and /e="<root>" and disposes the process handle
            // afterwards; the quotes allow a root path that contains spaces.
            using (var dupProcess = System.Diagnostics.Process.Start(dupPath, String.Format("/s /e=\"{0}\"", extractRootPath)))
            {
                // Waits at most 900000 ms (15 minutes) for the process to finish.
                dupProcess.WaitForExit(900000);
                if (dupProcess.HasExited)
                {
                    if (dupProcess.ExitCode != 0)
                    {
                        throw new Exception(String.Format("Extraction of DUP ({0}) failed. Return code = {1}", dupPath, dupProcess.ExitCode));
                    }
                }
                else
                {
                    // On timeout the process is killed before TimeoutException is thrown, so no
                    // extractor is left running behind the caller.
                    dupProcess.Kill();
                    throw new System.TimeoutException(String.Format("Extraction of DUP ({0}) failed. Timeout exceeded.", dupPath));
                }
            }
        }

        /// <summary>
        /// Extracts the specified file from the driver CAB
        /// </summary>
        /// <param name="cabFileName">The full path of the cab file </param>
        /// <param name="extractRootPath">The root folder to extract the file to</param>
        /// <param name="fileToBeExtracted">Name of the file to be extracted</param>
        /// <returns>returns the full path of the extracted file onto the system</returns>
        public string ExtractFileFromCab(string cabFileName, string extractRootPath, string fileToBeExtracted)
        {
            Log.Write(LogLevelEnum.INFO, "SUTILS-EFC01", "Getting path to manifest file");
            Log.Write(LogLevelEnum.INFO, "SUTILS-EFC02", string.Format("CAB file: {0} ", cabFileName));
            Log.Write(LogLevelEnum.INFO, "SUTILS-EFC03", string.Format("Extraction Path: {0} ", extractRootPath));
            
            // Creates the extraction path if it does not already exist
            System.IO.Directory.CreateDirectory(extractRootPath);
            // The first CreateDirectory call above already ensures the folder; this branch runs
            // only if the folder still does not exist afterwards.
            if (!System.IO.Directory.Exists(extractRootPath))
            {
                if (System.IO.Directory.CreateDirectory(extractRootPath) == null)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-EFC05", string.Format("Could not create extraction folder: {0} ", extractRootPath));
                    throw new Exception("Could not create extraction folder: " + extractRootPath);
                }
            }

            // Do the actual  extraction
            TCabinetFile file = new TCabinetFile();
            // Extracted entries land under extractRootPath. With IgnoreInsidePath false, each
            // entry's internal folder path is kept, which is also what the path checks and filters
            // in the handlers work on.
            file.OutputDirectory = extractRootPath;
            // During the scan this handler records the in-CAB path of the entry whose name
            // contains the manifest file name, overwriting CabManifestFileName.
            file.FileFound += new EventHandler(this.CabinetFile_FindManifestFile);
            // Every entry that would resolve outside extractRootPath is cancelled before it is
            // written.
            file.FileExtractBefore += (sender, e) => CancelEntryOutsideFolder(sender, e as CancelEventArgs, extractRootPath);
            file.IgnoreInsidePath = false;
            file.Name = cabFileName;       // from Torritix's INI
            // Passes the current value of CabManifestFileName, which may be empty or left over
            // from an earlier call; the value it holds after this call is what builds the returned
            // path.
            file.Extract(this.CabManifestFileName);

            // Removes a single leading backslash. For example, "\Catalog\manifest.xml" becomes
            // "Catalog\manifest.xml", because Path.Combine would otherwise treat the name as
            // rooted and drop extractRootPath.
            if (this.CabManifestFileName.StartsWith("\\"))
            {
                Regex regEx = new Regex(Regex.Escape("\\"));
                CabManifestFileName = regEx.Replace(CabManifestFileName, String.Empty, 1);
            }

            // The path is built but not checked for existence; a manifest that was not extracted
            // shows up later when the XML is loaded.
            string extractedManifestFilePath = Path.Combine(extractRootPath, CabManifestFileName);
            Log.Write(LogLevelEnum.ERROR, "SUTILS-EFC04", String.Format("Successfully constructed path to manifest file: {0} ", extractedManifestFilePath));

            return extractedManifestFilePath;
        }

        /// <summary>
        /// Extracts all the contents for the specific cab files onto the system at the specified extract root path
        /// </summary>
        /// <param name="cabFileName">The CAB filename</param>
        /// <param name="extractRootPath">The root path where the extraction should be done</param>
        /// <returns></returns>
        public Boolean ExtractAllFromCab(String cabFileName, String extractRootPath, int extractionPercentage, BackgroundWorker backgroundWorker, string filter)
        {
            Log.Write(LogLevelEnum.INFO, "SUTILS-EAC01", "Getting path to manifest file");
            Log.Write(LogLevelEnum.INFO, "SUTILS-EAC02", string.Format("CAB File: {0} ", cabFileName));
            Log.Write(LogLevelEnum.INFO, "SUTILS-EAC03", string.Format("Extraction Path: {0} ", extractRootPath));

            // Creates the extraction path ifit doesn't already exists.
            if (!Directory.Exists(extractRootPath) && Directory.CreateDirectory(extractRootPath) == null)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-EAC04", string.Format("Failed to create extraction folder: {0} ", extractRootPath));
                throw new Exception("Could not create extraction folder: " + extractRootPath);
            }

            // set these up here so the callback function can make use of them.
            CabFileNameOnly = System.IO.Path.GetFileName(cabFileName);
            // These three values are stored on the instance because the extract-before handler
            // reads them from there rather than taking them as arguments.
            ExtractionPercentage = extractionPercentage;
            BackgroundWorkerInstance = backgroundWorker;

            // need to call this early so the log file is intialized and we can write to the log file in this class.
            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);

            // An empty name returns false only after the extraction folder has been ensured and
            // the shared state has been set.
            if (string.IsNullOrEmpty(cabFileName))
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-EAC05", "CAB file name is empty");
                return false;
            }

            // Do the actual  extraction
            TCabinetFile file = new TCabinetFile();
            file.OutputDirectory = extractRootPath;
            // Each FileFound event increments the found counter, which is the denominator of the
            // progress percentage.
            file.FileFound += new EventHandler(this.CabinetFile_FileFoundCounter);
            // The filter handler must run first: it resets Cancel to false before deciding, so
            // running it second would undo a cancellation made by the folder check. The folder
            // check only ever sets Cancel to true, so it can only narrow what the filter allows.
            file.FileExtractBefore += (sender, e) =>
            {
                CabinetFile_FileExtractBefore(sender, e as CancelEventArgs, filter);
                CancelEntryOutsideFolder(sender, e as CancelEventArgs, extractRootPath);
            };
            file.IgnoreInsidePath = false;
            file.Name = cabFileName;       // from Torritix's INI

            // Scans the whole CAB; entries not under the filter or outside the root are skipped by
            // the handlers, so a single call extracts only one OS and architecture subtree.
            file.ExtractAll();
            return true;
        }

        /// <summary>
        /// The event handler for when a file is found
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CabinetFile_FileFoundCounter(object sender, System.EventArgs e)
        {
            // The count is not reset between extractions, so across repeated calls on one instance
            // it keeps accumulating.
            _FilesFoundInCabFile++;
        }

        /// <summary>
        /// The event handler for when a file is extracted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="fileextract"></param>
        /// <param name="filter">The path prefix of the files to extract</param>
        private void CabinetFile_FileExtractBefore(object sender, CancelEventArgs fileextract, string filter)
        {
            try
            {
                // Progress is the share of extracted entries scaled to ExtractionPercentage; for
                // example with 100, 40 found and the 10th entry, 10*100/40 = 25. The counter
                // increases even for entries that the filter later cancels.
                int progress = (++_FilesExtractedFromCabFile * ExtractionPercentage) / _FilesFoundInCabFile;

                TFile file = sender as TFile;
                // Every entry starts as allowed, so with a null or empty filter everything is
                // extracted apart from what the folder check cancels.
                fileextract.Cancel = false;

                if (!String.IsNullOrEmpty(filter))
                {
                    // The filter is a case-insensitive prefix match on the entry's in-CAB path;
                    // for example the filter "\M1\win10\x64" keeps "\M1\win10\x64\net\a.inf" and
                    // cancels "\M1\win10\x86\net\a.inf".
                    if (file != null && file.FullName != null && filter != null && file.FullName.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        fileextract.Cancel = false;
                    }
                    else
                    {
                        fileextract.Cancel = true;
                    }
                }

                // Progress is reported only for entries that will actually be extracted.
                if (file != null && !fileextract.Cancel && BackgroundWorkerInstance != null)
                {
                    // Any exception, including one raised while reporting progress, is swallowed
                    // by the empty catch, and Cancel keeps whatever value it had reached at that
                    // point.
                    this.BackgroundWorkerInstance.ReportProgress(progress, new ProgressInformation("Extracting Cab - " + this.CabFileNameOnly, file.FullName, progress));
                }
            }
            catch
            {
                // Continue working even if progress reporting fails for any reason.
            }
        }

        /// <summary>
        /// Cancels the extraction of a cabinet entry whose path would lie outside the extraction folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="fileextract"></param>
        /// <param name="extractRootPath">The root folder the files are extracted to</param>
        private static void CancelEntryOutsideFolder(object sender, CancelEventArgs fileextract, string extractRootPath)
        {
            // Events that do not carry a TFile or a CancelEventArgs are left untouched.
            TFile file = sender as TFile;
            if (fileextract == null || file == null || file.FullName == null)
            {
                return;
            }

            try
            {
                // Normalises the root and gives it exactly one trailing separator, so a sibling
                // such as C:\Temp\abc2 does not pass a prefix test against C:\Temp\abc.
                string root = Path.GetFullPath(extractRootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // Leading separators are trimmed so Path.Combine does not treat the entry as
                // rooted. GetFullPath then resolves any ".." segments; for example root
                // C:\Temp\abc\ with entry "..\..\x.dll" resolves to C:\x.dll.
                string target = Path.GetFullPath(Path.Combine(root, file.FullName.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
                // Anything that resolves outside the root, such as C:\x.dll in the example above,
                // is cancelled and logged.
                if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-CEO01", string.Format("Skipped CAB entry outside the extraction folder: {0} ", file.FullName));
                    fileextract.Cancel = true;
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-CEO02", string.Format("Skipped CAB entry with invalid path: {0} ", e.Message));
                // Paths that GetFullPath rejects, for example those with invalid characters, are
                // cancelled rather than extracted.
                fileextract.Cancel = true;
            }
        }

        /// <summary>
        /// The event handler for when a manifest file is found
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CabinetFile_FindManifestFile(object sender, EventArgs e)
        {
            TFile file = sender as TFile;
            // A substring match on the entry name; if several entries match, the last one found
            // wins.
            if (file != null && global::Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.ManifestFileName != null && !string.IsNullOrEmpty(file.Name) && (file.Name.Contains(global::Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.ManifestFileName)))
            {
                CabManifestFileName = file.FullName;
            }
        }


        /// <summary>
        /// Filepath has invalid chars
        /// </summary>
        /// <param name="path">path variable</param>
        /// <returns>Returns True or False based on the validation check</returns>
        private static bool FilePathHasInvalidChars(string path)
        {
            // Concatenates every character the platform reports as invalid in a path into one
            // string for a character class.
            string invalidChars = string.Empty;
            foreach (char c in System.IO.Path.GetInvalidPathChars())
            {
                invalidChars += c.ToString();
            }

            // Regex.Escape is applied so that the characters work as literals inside the [...]
            // class; a match anywhere in the path returns true.
            var hasInvalidChars =
              new System.Text.RegularExpressions.Regex("[" + System.Text.RegularExpressions.Regex.Escape(invalidChars) + "]");
            if (hasInvalidChars.IsMatch(path))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Import methods

        /// <summary>
        /// Create one or more driver package(s) based either on architecture or system depending on checkbox selected.
        /// </summary>
        /// <param name="cabInformation">Cab file information from the driver cab file</param>
        /// <param name="selectedCabDrivers">cab driver information either based on the selected architecture or a system in the cab file</param>
        /// <param name="createStorageDriverPackage">whether a storage driver package is to be created or not (boolean value)</param>
        /// <returns>List of driver packages that contain information such as architecture, package path and so on.</returns>
        public List<DriverPackage> GetDriverPackages(CabInformation cabInformation, List<CabDriverInformation> selectedCabDrivers, bool createStorageDriverPackage)
        {
            // Produces one DriverPackage per selected entry, in the same order as
            // selectedCabDrivers; nothing is created in Configuration Manager here.
            Log.Write(LogLevelEnum.INFO , "SUTILS-DRP01", "Add driver package");

            List<DriverPackage> driverPackageList = new List<DriverPackage>();

            // Build the Source Paths for the selected architectures
            StringBuilder packageSourcePath = new StringBuilder();

            foreach (CabDriverInformation cabDriverInformation in selectedCabDrivers)
            {
                DriverPackage driverPackage = new DriverPackage();
                driverPackage.PackageRootPaths = new List<string>();
                // Selects the Release elements under the System whose Model and the OS whose Arch
                // match this entry; the values are inserted into the XPath between single quotes.
                XmlNodeList targetOSNodes = cabInformation.ManifestXmlDocument.SelectNodes(@"/Catalog/System[@Model='" + cabDriverInformation.SystemModelName + @"']/OS[@Arch='" + cabDriverInformation.Architecture + @"']/Release");
                foreach (XmlNode targetOSNode in targetOSNodes)
                {
                    // Takes the SrcPath of the Release's first child and normalises backslashes to
                    // the platform separator.
                    string srcPath = targetOSNode.ChildNodes[0].Attributes["SrcPath"].Value.Replace('\\', Path.DirectorySeparatorChar);
                    // Cuts the path just after the first occurrence of the release ID; for example
                    // SrcPath "\win10\x64\net\R12AB\e1d.inf" with ReleaseID "R12AB" gives
                    // "\win10\x64\net\R12AB". These roots later select which INF and OEM files
                    // belong to the package.
                    string idInPath = srcPath.Substring(0, srcPath.IndexOf(targetOSNode.Attributes["ReleaseID"].Value) + targetOSNode.Attributes["ReleaseID"].Value.Length);
                    if (!driverPackage.PackageRootPaths.Contains(idInPath))
                    { driverPackage.PackageRootPaths.Add(idInPath); }
                }             

                driverPackage.Architecture = cabDriverInformation.Architecture;
                driverPackage.Platform = cabInformation.Platform;
                driverPackage.OSName = cabDriverInformation.OSName;
                driverPackage.OSType = cabDriverInformation.OSType;
                driverPackage.Version = cabInformation.Version;
                driverPackage.CabReleaseID = cabInformation.ReleaseID;
                driverPackage.DriverPackageType = DriverPackage.PackageType.Driver;

                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP02", string.Format("Driver package architecture: {0} ", driverPackage.Architecture));
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP03", string.Format("Driver package platform: {0} ", driverPackage.Platform));
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP04", string.Format("Driver package os name: {0} ", driverPackage.OSName));
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP05", string.Format("Driver package os type: {0} ", driverPackage.OSType));
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP06", string.Format("Driver package version: {0} ", driverPackage.Version));
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP07", string.Format("Driver package CAB release id: {0} ", driverPackage.CabReleaseID));
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP08", string.Format("Driver package type: {0} ", driverPackage.DriverPackageType));

                // The source path sits beside ExtractedPath with "_Drivers" appended, then
                // Platform, OSType and Architecture; for example ...\M1-win10 gives
                // ...\M1-win10_Drivers\M1\win10\x64.
                driverPackage.PkgSourcePath = cabInformation.ExtractedPath + @"_Drivers" + Path.DirectorySeparatorChar + driverPackage.Platform + Path.DirectorySeparatorChar + driverPackage.OSType + Path.DirectorySeparatorChar + driverPackage.Architecture;
                Log.Write(LogLevelEnum.INFO, "SUTILS-DRP09", string.Format("Driver package source path: {0} ", driverPackage.PkgSourcePath));

            
                // A path containing ".." or invalid characters is only logged; the package is
                // still configured and added to the list.
                if (driverPackage.PkgSourcePath.Contains(@"..")|| (FilePathHasInvalidChars(driverPackage.PkgSourcePath)))
                {
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-DRP10", "Invalid Characters in file or path name");
                } 

                else if (Directory.Exists(driverPackage.PkgSourcePath))
                {
                    // An existing source folder is deleted so the package starts empty; a delete
                    // failure is logged and the package is still added.
                    Log.Write(LogLevelEnum.INFO, "SUTILS-DRP11", "Driver package already exists");
                    try
                    {
                        Log.Write(LogLevelEnum.ERROR, "SUTILS-DRP04", "Deleting existing driver package");
                        Directory.Delete(driverPackage.PkgSourcePath, true);
                        Log.Write(LogLevelEnum.ERROR, "SUTILS-DRP05", "Successfully deleted driver package");
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevelEnum.ERROR, "SUTILS-DRP06", string.Format("Exception in deleting Driver Package: {0} ", ex.Message));
                    }
                }


                // Marks the path as not relative to any base, matching the IsRelative="false"
                // driver paths in the templates.
                driverPackage.IsRelativeTo = "Nothing";
                // The return value is not used, so the package is added to the list whatever
                // category result is reached.
                SetDriverCategory(cabInformation,driverPackage, createStorageDriverPackage);

                driverPackageList.Add(driverPackage);
            }
            Log.Write(LogLevelEnum.ERROR, "SUTILS-DRP07", string.Format("Successfully added driver package: {0} ", driverPackageList.Count));
            return driverPackageList;
        }

        /// <summary>
        /// Sets the driver category on the driver package
        /// </summary>
        /// <param name="cabInformation">cab file information from the driver cab file</param>
        /// <param name="driverPackage">driver package populated from the selected list of architecture or systems in the selected cab file</param>
        /// <param name="createStorageDriverPackage">whether a storage driver package is to be created or not (boolean value)</param>
        /// <returns>A boolean value to determine whether the driver package create has succeeded or not.</returns>
        /// 
        public Boolean SetDriverCategory(CabInformation cabInformation, DriverPackage driverPackage, bool createStorageDriverPackage)
        {

            // Returns true only when the CAB lists no categories, in which case StorageCategory is
            // set to "MassStorage". With one or more categories, or on an exception, it returns
            // false and StorageCategory is left unchanged.
            string strStorageRegEx = string.Empty;
            string strStorageMassStorageXPath = "contains(@Category,'%STORAGE_CATEGORY%')";
            // The manifest document is taken from CabInformation and is not modified here.
            XmlDocument codeXmlDocument = cabInformation.ManifestXmlDocument;

            try
            {   // Retrieve driver categories from the Driver cab file.
                List<string> driverCategoryList = cabInformation.DriverCategories;
                // The list comes from GetCabInformation; a null list throws on Count and goes to
                // the catch below.
                if (driverCategoryList.Count > 0)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-SDC01", string.Format("Set driver category count: {0} ", driverCategoryList.Count));

                    // Joins one contains(@Category,'...') clause per category with " or "; for
                    // example Network and Audio give "contains(@Category,'Network') or
                    // contains(@Category,'Audio')".
                    strStorageRegEx = strStorageMassStorageXPath.Replace("%STORAGE_CATEGORY%", driverCategoryList[0]);

                    for (int i = 1; i < driverCategoryList.Count; i++)
                    {
                        strStorageRegEx += " or " + strStorageMassStorageXPath.Replace("%STORAGE_CATEGORY%", driverCategoryList[i]);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-SDC02", "No driver categories found");
                    // set a default for non-torritix machines Keyboard Touchpad etc for which no driver categories will be defined.
                    driverPackage.StorageCategory = "MassStorage";
                    // Leaves the method early with true, skipping the false returned at the end.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-SDC03", string.Format ("An exception occurred: {0} " , ex.Message));
                strStorageRegEx = "contains(@Category,'%STORAGE_CATEGORY%') or";
            }

            // Reached after categories were found or after an exception was logged.
            return false;

        }

        /// <summary>
        /// Extract all the drivers from the cab file for creation of driver package(s)
        /// </summary>
        /// <param name="cabInformation">cab file information from the driver cab file</param>
        /// <param name="driverPackage">driver package populated from the selected list of architecture or systems in the selected cab file</param>
        /// <param name="selectedCabDrivers"></param>
        /// <returns>void</returns>
        public void CreateDriverPackages(CabInformation cabInformation, List<DriverPackage> driverPackageList, List<CabDriverInformation> selectedCabDrivers, List<string> distributionPoints, BackgroundWorker backgroundWorker)
        {
            // Order matters: extract into temp, copy to the site share, delete temp, and only then
            // create the Configuration Manager objects, whose driver paths point at the copied
            // files.
            Log.Write(LogLevelEnum.ERROR, "SUTILS-CDP01", "Create driver packages");

            int progress = 0;
            string tempDirectory = String.Empty;
            backgroundWorker.ReportProgress(progress, new ProgressInformation("Extracting Cab files...", string.Empty, progress));

            // Extraction progress uses the whole 0 to 100 range for each pass.
            int extractionPercentage = 100;
            try
            {
                // If the temp folder cannot be created, the error is logged and tempDirectory
                // stays empty for the extraction calls below.
                tempDirectory = CreateTempDirectory();
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-CDP02", string.Format("An exception occurred: {0} ", e.Message));
            }

            // Tries three filter layouts per entry in turn: "\Platform\OS\Arch", then
            // "Platform\OS\Arch", then "OS\Arch". The next form is tried only when the folder for
            // the previous one is not found under tempDirectory. All entries use the platform of
            // the first package.
            foreach (CabDriverInformation cabDriverInformation in selectedCabDrivers)
            {
                // type\cpu
                String filter = @"\" + driverPackageList[0].Platform.Trim() + @"\" + cabDriverInformation.OSType.Trim() + @"\" + cabDriverInformation.Architecture.Trim();
                // Every pass scans the whole CAB and extracts only entries under the filter into
                // the same temp folder, so successive passes add to what is already there.
                ExtractAllFromCab(cabInformation.FileName, tempDirectory, extractionPercentage, backgroundWorker, filter);

                // Existence of the expected folder is how a layout is judged to have matched.
                if (!Directory.Exists(Path.Combine(tempDirectory, filter)))
                {
                    // windows 10, windows 8
                    filter = driverPackageList[0].Platform.Trim() + @"\" + cabDriverInformation.OSType.Trim() + @"\" + cabDriverInformation.Architecture.Trim();
                    // Second layout: the platform folder without a leading separator.
                    ExtractAllFromCab(cabInformation.FileName, tempDirectory, extractionPercentage, backgroundWorker, filter);

                    if (!Directory.Exists(Path.Combine(tempDirectory, filter)))
                    {
                        // Windows 7
                        filter = cabDriverInformation.OSType.Trim() + @"\" + cabDriverInformation.Architecture.Trim(); 
                        // Third layout: OS type and architecture only, with no platform level.
                        ExtractAllFromCab(cabInformation.FileName, tempDirectory, extractionPercentage, backgroundWorker, filter);

                        if (!Directory.Exists(Path.Combine(tempDirectory, filter)))
                        {
                            // An architecture with no matching layout is logged and skipped; the
                            // remaining entries are still processed.
                            Log.Write(LogLevelEnum.ERROR, "SUTILS-CDP20", string.Format("The {0} drivers could not be extracted from the system driver library", cabDriverInformation.Architecture.Trim()));
                        }
                    }
                }
            }

          
            // Copy only relevant drivers
            CopyRelevantDriversToPackageFolder(driverPackageList, cabInformation.ExtractedPath, tempDirectory);

            // The copy step above already deletes the extracted folder, so this guard makes a
            // second delete a no-op.
            if (Directory.Exists(tempDirectory))
            {
                RecursiveDeleteDirectory(tempDirectory);
            }

            // The installer is created after the file work and shared by every node submission
            // below.
            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
            //Create driver packages            
            progress = 0;
            backgroundWorker.ReportProgress(progress, new ProgressInformation("Creating extracted Cab files...", string.Empty, progress));            
            // The private overload creates the folder, packages and drivers and then distributes
            // content; its boolean result is not checked here.
            CreateDriverPackages(sccmObjectInstaller, cabInformation, driverPackageList, distributionPoints, backgroundWorker);

            progress = 100;
            backgroundWorker.ReportProgress(progress, new ProgressInformation("Process complete.", "See Details for more information", progress));
            Log.Write(LogLevelEnum.ERROR, "SUTILS-CDP03", "Process complete");
        }

        /// <summary>
        /// Method to retrieve inf file path
        /// </summary>
        /// <param name="infFilePath">path to inf file</param>
        /// <param name="cabInformation">cab file information based on the driver cab file selected</param>
        /// <returns>path to the inf file</returns>
        public string GetInfFilePath(string infFilePath, CabInformation cabInformation)
        {
            try
            {
                // Search for the inf file within the extracted path and return the first file whose path ends with the given relative path.

                string filename = Path.GetFileName(infFilePath);  
                // Searches every file with the same name under ExtractedPath, recursively; this
                // can be slow on large extractions.
                String[] files = Directory.GetFiles(cabInformation.ExtractedPath, filename, SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        // Returns the first match whose full path ends with the given relative
                        // path, ignoring case. For example "\win10\x64\net\e1d.inf" selects
                        // ...\M1-win10\win10\x64\net\e1d.inf over other files named e1d.inf.
                        if (files[i].EndsWith(infFilePath, true, null))
                        {
                            return files[i];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-GIP01", string.Format("An exception occurred while retrieving Inf file path: {0} ", e.Message));
            }
            // Null means no match or a search error; the node builders then pass null to
            // Path.GetDirectoryName.
            return null;

        }

        /// <summary>
        /// Retrieves the files with the given extensions that lie below the platform/OS/architecture or OS/architecture folders of the driver package
        /// </summary>
        /// <param name="sourceLocation">root folder of the extracted drivers</param>
        /// <param name="extensions">file extensions to look for</param>
        /// <param name="driverPackage">driver package the files belong to</param>
        /// <returns>List of matching file paths</returns>
        private List<string> GetDriverPackageFiles(string sourceLocation, string[] extensions, DriverPackage driverPackage)
        {
            // Collects files with any of the given extensions that lie under either layout of this
            // package's folders.
            List<string> packageFiles = new List<string>();
            // The extension test is case-insensitive, so ".INF" and ".inf" both qualify.
            IEnumerable<string> candidateFiles = Directory.EnumerateFiles(sourceLocation, "*.*", SearchOption.AllDirectories)
                .Where(file => extensions.Any(ext => string.Compare(Path.GetExtension(file), ext, true) == 0));

            // Preferred layout: sourceLocation\Platform\OSType\Architecture.
            string platformPath = Path.Combine(sourceLocation, driverPackage.Platform.Trim(), driverPackage.OSType.Trim(), driverPackage.Architecture.Trim());
            foreach (string candidateFile in candidateFiles)
            {
                if (candidateFile.StartsWith(platformPath, StringComparison.OrdinalIgnoreCase))
                {
                    packageFiles.Add(candidateFile);
                }
                else
                {
                    // Fallback layout: sourceLocation\OSType\Architecture, used for files that are
                    // not under the platform folder.
                    string osPath = Path.Combine(sourceLocation, driverPackage.OSType.Trim(), driverPackage.Architecture.Trim());
                    if (candidateFile.StartsWith(osPath, StringComparison.OrdinalIgnoreCase))
                    {
                        packageFiles.Add(candidateFile);
                    }
                }
            }
            return packageFiles;
        }

        /// <summary>
        /// Method to retrieve the inf files that are to be imported into SCCM as part of the SCCM driver package creation
        /// </summary>
        /// <param name="sccmObjectInstaller">SccmObjectInstallerTorritixExtensions object</param>
        /// <param name="cabInformation">cab file information based on the driver cab file selected</param>
        /// <param name="driverPackage">driver package list created for driver packages that need to be created</param>
        /// <param name="backgroundWorker">Processing thread to track progress</param>
        /// <returns>A Boolean value whether the actions were successful or not</returns>
        public Boolean ImportStorageInfFiles(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, CabInformation cabInformation, DriverPackage driverPackage, BackgroundWorker backgroundWorker)
        {
            // Imports every INF and then every OEM file of one package, submitting one driver node
            // each. It returns true when there is nothing to import and after both loops; errors
            // from a node submission or a file read are logged and rethrown.
            Log.Write(LogLevelEnum.INFO, "SUTILS-ISF01", string.Format("Import storage drivers into Configuration Manager for Driver Package: {0} ", driverPackage.Name));
            int progress = 0;
            int counter = 0;
            string infFileName, releaseID, oemFileName;
            const string TabSpace = "    ";

            List<string> inflist = new List<string>();
            List<string> oemlist = new List<string>();

            // Get all the package files in the driver cab
            List<string> allPackageFiles = GetDriverPackageFiles(cabInformation.ExtractedPath, new string[] { ".inf", ".oem" }, driverPackage);
          

            // A file is kept for a root when its path contains that root, ignoring case. A file
            // that contains two roots is added once per root, so it is imported twice.
            foreach (String subpath in driverPackage.PackageRootPaths)
            {
                foreach (String packagesource in allPackageFiles)
                {                       
                    // Matching is a substring test, not a prefix test, so the root may appear
                    // anywhere in the path.
                    if (packagesource.ToLower().Contains(subpath.ToLower()))
                    {
                        if (string.Compare(Path.GetExtension(packagesource), ".inf", true) == 0)
                        {
                            inflist.Add(packagesource);
                        }
                        if (string.Compare(Path.GetExtension(packagesource), ".oem", true) == 0)
                        {
                            oemlist.Add(packagesource);
                        }
                    }
                }
            }

            // The lists are stored only when at least one INF matched; otherwise whatever the
            // package already holds is used.
            if (inflist.Count > 0)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-SDC19", string.Format("INF files count: {0} ", inflist.Count));
                Log.Write(LogLevelEnum.INFO, "SUTILS-SDC20", string.Format("OEM files count: {0} ", oemlist.Count));
                driverPackage.SystemCabDriverInfFiles = inflist;
                driverPackage.SystemCabDriverOemFiles = oemlist;
            }

            // A package that never had INF files assigned ends here with true, and its OEM files
            // are not imported.
            if (driverPackage.SystemCabDriverInfFiles == null)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF02", "No INF files to import");
                return true;
            }

            // Both lists count toward one progress range; for example 3 INF and 1 OEM give 4.
            int totalDrivers = driverPackage.SystemCabDriverInfFiles.Count + driverPackage.SystemCabDriverOemFiles.Count;
            Log.Write(LogLevelEnum.INFO, "SUTILS-ISF03", string.Format("Drivers count: {0} ", totalDrivers));
            // Both lists assigned but empty also counts as nothing to import.
            if (totalDrivers == 0)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF04", "No INF files to import");
                return true; // no more INF files to import
            }

            // Set overall progress counters 
            backgroundWorker.ReportProgress(progress, new ProgressInformation("Importing Storage drivers into Configuration Manager for Driver Package: " + driverPackage.Name + "...", "", "Drivers for Driver Package: " + driverPackage.Name, progress));

            // Progress is counter*100/total; with 4 drivers the third one reports 2*100/4 = 50.
            foreach (string driver in driverPackage.SystemCabDriverInfFiles)
            {

                try
                {
                        // Removes ExtractedPath so the node builder gets the path relative to the
                        // extraction, which GetInfFilePath resolves back to a full path.
                        infFileName = driver.Replace(cabInformation.ExtractedPath, string.Empty);

                        // For every driver imported, update the overall progress increment.
                        progress = (counter * 100) / totalDrivers;

                       
                        // Builds the one-based "n of total" text shown in progress.
                        string strNoOfDriversMessage = (counter + 1) + " of " + totalDrivers;
                        Log.Write(LogLevelEnum.INFO, "SUTILS-ISF05", "Driver name: " + string.Format("{0} ({1} of {2})", infFileName, counter + 1, totalDrivers));
                        backgroundWorker.ReportProgress(progress, new ProgressInformation("Importing " + strNoOfDriversMessage + " drivers for Driver Package: " + driverPackage.Name + "...", infFileName, progress));


                        // Check to see if the inf file is a driver or not and then proceed with import if it is a driver
                        // Make use of the cat file extension to determine the same.
                        releaseID = cabInformation.ReleaseID;

                        // The full INF path goes to the installer's driver import log, which is
                        // separate from the application log.
                        sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Inf Full Path Name : " + driver + Environment.NewLine);
                        string catFileName = string.Empty;

                        // Check to see if the file exists or not - may not for some files for other OSes that are not supported by the console.
                        if (!File.Exists(driver))
                        {
                            // A missing file is reported and skipped without stopping the loop.
                            sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Failure Importing Driver - Inf File not found in the Driver CAB: " + driver + Environment.NewLine);
                            backgroundWorker.ReportProgress(progress, new ProgressInformation("Failed to import driver: " + infFileName, infFileName, TabSpace + "Failed to import driver: " + infFileName , progress));
                            Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF07", string.Format("Failed to import driver and INF file not found in the driver CAB: {0} ",  driver));
                            continue;
                        }

                        // The INF is read whole and searched for a CatalogFile line; an INF
                        // without one is not treated as a driver.
                        Regex expression = new Regex(STRING_REGEX_CATALOG_FILE, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                        string text = File.ReadAllText(driver);
                        Match result = expression.Match(text);
                        // Non-driver INF files are reported as skipped, and the loop continues.
                        if (!result.Success)
                        {
                            Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF08", string.Format("Skipped driver - this is not a driver INF file : {0} ", infFileName));
                            backgroundWorker.ReportProgress(progress, new ProgressInformation("Skipped  : " + infFileName + " - this is not a driver INF file", infFileName, TabSpace + "Skipped driver: " + infFileName + " - this is not a driver INF file", progress));
                            continue; // This ain't a driver INF file
                        }
                        // The first CatalogFile match is tried first.
                        catFileName = result.Groups["catfile"].Value;
                        // The catalog must sit in the same folder as the INF.
                        var catFilePath = Path.GetDirectoryName(Path.GetFullPath(driver)) + Path.DirectorySeparatorChar + catFileName;
                        // If the first catalog file is missing, every CatalogFile line is tried in
                        // order until one names an existing file.
                        if (!File.Exists(catFilePath))
                        {
                            MatchCollection mc = expression.Matches(text);
                            foreach(Match m in mc)
                            {
                                catFileName = m.Groups["catfile"].Value;
                                catFilePath = Path.GetDirectoryName(Path.GetFullPath(driver)) + Path.DirectorySeparatorChar + catFileName;
                                if (File.Exists(catFilePath))
                                    break;
                            }
                            // No existing catalog for any of the lines means the INF is skipped.
                            if (!File.Exists(catFilePath))
                            {
                                sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Invalid inf File with no corresponding .cat file: " + infFileName + " - Skip and Continue" + Environment.NewLine);
                                backgroundWorker.ReportProgress(progress, new ProgressInformation("Skipped driver: " + infFileName + " - no .cat file", infFileName, TabSpace + "Skipped driver: " + infFileName + " - no .cat file", progress));
                                Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF10", string.Format("Skipped driver-Invalid inf File with no corresponding .cat file: {0} ", infFileName));
                                continue;
                            }
                        }
                        
                        //create the driver node
                        XmlNode driverNode = GetInfXmlNode(sccmObjectInstaller, cabInformation, driverPackage, releaseID, infFileName, DriverType.Inf);
                        // A null node, for an empty name or one containing "autorun.inf", is
                        // passed over without any message.
                        if (driverNode != null)
                        {
                            //import the driver for that driver package
                            if (sccmObjectInstaller.ProcessTorritixDriverPackageImportXmlNode(driverNode) == SccmObjectInstaller.InstallerReturnValue.DPC_SUCCESS)
                            {
                                sccmObjectInstaller.WriteDriverImportLog("ImportStorageInfFiles :: Successfully imported Driver into ConfigMgr: " + infFileName + Environment.NewLine);
                                Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF11", string.Format("Successfully imported driver into Config Manager: {0} ", infFileName));
                                backgroundWorker.ReportProgress(progress, new ProgressInformation("Imported driver: " + infFileName, infFileName, TabSpace + "Imported driver: " + infFileName, progress));
                            }
                            else
                            {
                                backgroundWorker.ReportProgress(progress, new ProgressInformation("Failed to import driver: " + infFileName, infFileName, TabSpace + "Failed to import driver: " + infFileName, progress));
                                Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF12", string.Format("Failed to import Driver into Config Manager: {0} ", infFileName));
                                continue;
                            }
                        }
                }
                catch (Exception ex)
                {
                    // Any error is logged and rethrown, which stops the remaining imports; the
                    // finally block still advances the counter.
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF13", string.Format("An exception occurred: {0} ", ex.Message));
                    throw;
                }
                finally
                {
                    // The counter advances in finally, so skipped, failed and successful drivers
                    // all move the progress figure on.
                    counter++;
                }
            }


            // OEM files continue the same counter after the INF files and get no catalog check.
            foreach (string oemdriver in driverPackage.SystemCabDriverOemFiles)
            {
                try
                {
                    // Same relative-path conversion as for INF files.
                    oemFileName = oemdriver.Replace(cabInformation.ExtractedPath, string.Empty);

                    // For every driver imported, update the overall progress increment.
                    progress = (counter * 100) / totalDrivers;


                    string strNoOfDriversMessage = (counter + 1) + " of " + totalDrivers;
                    Log.Write(LogLevelEnum.INFO, "SUTILS-ISF14", " OEM File: " + string.Format("{0} ({1} of {2})", oemFileName, counter + 1, totalDrivers));
                    backgroundWorker.ReportProgress(progress, new ProgressInformation("Importing " + strNoOfDriversMessage + " drivers for Driver Package: " + driverPackage.Name + "...", oemFileName, progress));


                    releaseID = cabInformation.ReleaseID;

                    Log.Write(LogLevelEnum.INFO, "SUTILS-ISF15", string.Format("Oem file path: {0} ", oemdriver));
                    sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Oem Full Path Name : " + oemdriver + Environment.NewLine);

                    sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Creating the Driver Node " + Environment.NewLine);
                    
                    // The OEM builder resolves the file through GetInfFilePath as well, since it
                    // matches on any file name.
                    XmlNode driverNode = GetOemXmlNode(sccmObjectInstaller, cabInformation, driverPackage, releaseID, oemFileName, DriverType.Oem);

                    if (driverNode != null)
                    {
                        // A failed submission is reported and the loop moves on to the next OEM
                        // file.
                        if (sccmObjectInstaller.ProcessTorritixDriverPackageImportXmlNode(driverNode) == SccmObjectInstaller.InstallerReturnValue.DPC_SUCCESS)
                        {
                            Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF16", string.Format("Successfully imported Driver into Config Manager: {0} ", oemFileName));
                            backgroundWorker.ReportProgress(progress, new ProgressInformation("Imported driver: " + oemFileName, oemFileName, TabSpace + "Imported driver: " + oemFileName, progress));
                        }
                        else
                        {
                            sccmObjectInstaller.WriteDriverImportLog("ImportStorageOemFiles :: Failure importing Driver into ConfigMgr: " + oemFileName + Environment.NewLine);
                            Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF17", string.Format("Failed to import Driver into Config Manager: {0} ", oemFileName));
                            backgroundWorker.ReportProgress(progress, new ProgressInformation("Failed to import driver: " + oemFileName, oemFileName, TabSpace + "Failed to import driver: " + oemFileName, progress));
                            continue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-ISF18", string.Format("An exception occurred: {0} ", ex.Message));
                    throw;
                }
                finally
                {
                    // Advances the progress counter whatever the outcome of this file.
                    counter++;
                }
            }
            // True even if individual drivers failed or were skipped; failures are visible only
            // through progress and the logs.
            return true;

          }

        /// <summary>
        /// Method to check to see which of the driver packages are available in Configuration Manager already and re-create only those packages
        /// </summary>
        /// <param name="driverPackageList">Driver Packages to create</param>
        /// <returns>List of driver packages that are present in Configuration Manager</returns>
        public List<DriverPackage> GetDriverPackagesToRecreate(List<DriverPackage> driverPackageList)
        {
            // Keeps the input order and returns only the packages that already exist in
            // Configuration Manager.
            Log.Write(LogLevelEnum.INFO, "SUTILS-GTR01", "Recreate driver packages");
            List<DriverPackage> recreatedDriverPackageList = new List<DriverPackage>();

            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);

            foreach (DriverPackage driverPackage in driverPackageList)
            {
                // Looks a package up by name, driver package type and version; a non-null result
                // means it already exists.
                if (IntegrationKitUtilities.GetPackageByName(sccmObjectInstaller.Connection, driverPackage.Name, IntegrationKitUtilities.PackageType.Driver, driverPackage.Version) != null)
                {
                    recreatedDriverPackageList.Add(driverPackage);
                }
            }
            Log.Write(LogLevelEnum.INFO, "SUTILS-GTR02", string.Format("Successfully recreated driver packages: {0} ", recreatedDriverPackageList.Count));
            return recreatedDriverPackageList;
        }

        /// <summary>
        /// Method to remove driver packages that are existing and are to be recreated with new information
        /// </summary>
        /// <param name="driverPackageList">Driver Packages to delete</param>
        public void DeleteDriverPackages(List<DriverPackage> driverPackageList)
        {
            // Deletes each package by name, type and version in list order.
            Log.Write(LogLevelEnum.INFO, "SUTILS-DDP01", "Delete existing driver packages");
            IntegrationKitUtilities integrationKitUtilities = new IntegrationKitUtilities();
            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
            foreach (DriverPackage driverPackage in driverPackageList)
            {
                // Stops at the first failed delete, so packages later in the list are not
                // attempted.
                if (!integrationKitUtilities.DeletePackage(sccmObjectInstaller.Connection, driverPackage.Name, IntegrationKitUtilities.PackageType.Driver, driverPackage.Version))
                {
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-DDP02", "Failed to delete driver package");
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-DDP03", string.Format("Driver package name: {0} ", driverPackage.Name));
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-DDP04", string.Format("Driver package id: {0} ", driverPackage.PackageID));
                    // The message includes the package name and ID for the log and the caller.
                    throw new Exception("Failed to delete Boot Image: " + driverPackage.Name + " [" + driverPackage.PackageID + "].");
                }
            }
            Log.Write(LogLevelEnum.INFO, "SUTILS-DDP05", "Successfully deleted existing driver packages");
        }




        /// <summary>
        /// Copies relevant drivers that are  required to be only of the selected ssytem model, arch or category 
        /// </summary>
        /// <param name="driverPackageList">Driver Packages containing the package details</param>
        /// <param name="packageFolder">Destination location to copy</param>
        /// <param name="extractedFolderPath">Extract location </param>
        public void CopyRelevantDriversToPackageFolder(List<DriverPackage> driverPackageList, string packageFolder, string extractedFolderPath)
        {

            // Copies the whole extracted tree, not a per-package subset, into packageFolder and
            // then deletes the extracted tree.
            Log.Write(LogLevelEnum.INFO, "SUTILS-CPF01", "Copy relevant drivers to the package folder");

            Log.Write(LogLevelEnum.INFO, "SUTILS-CPF02", string.Format("Package path: {0} ", packageFolder));
            Log.Write(LogLevelEnum.INFO, "SUTILS-CPF03", string.Format("Extracted Path: {0} ", extractedFolderPath));

            // An empty list is only logged; the copy still runs.
            if (driverPackageList == null || driverPackageList.Count == 0)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-CPF04", "Driver Package list is empty");
            }

            // Callers pass cabInformation.ExtractedPath here, so the extracted layout is mirrored
            // beneath that share path.
            CopyDirectory(extractedFolderPath, packageFolder);
            RecursiveDeleteDirectory(extractedFolderPath);
        }


        /// <summary>
        /// Method to create driver package
        /// </summary>
        /// <param name="sccmObjectInstaller">SccmObjectInstallerTorritixExtensions object</param>
        /// <param name="cabInformation">cab file information based on the driver cab file selected</param>
        /// <param name="driverPackageList">driver package list created for driver packages that need to be created</param>
        /// <param name="backgroundWorker">Processing thread to track progress</param>
        /// <returns>A Boolean value whether the actions were successful or not</returns>
        private Boolean CreateDriverPackages(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, CabInformation cabInformation, List<DriverPackage> driverPackageList, List<string> distributionPoints, BackgroundWorker backgroundWorker)
        {
            // For each package it creates the folder, then the package, then imports its drivers.
            // Content distribution happens in a second pass only after every package was created.
            StringBuilder returnString = new StringBuilder();
            int progress = 0;
            List<DetailsSection> details;
            DetailsSection newDetailSection;
            // A failed package creation returns false at once, so later packages in the list get
            // neither creation nor distribution.
            foreach (DriverPackage driverPackage in driverPackageList)
            {
                //Create the folder Node
                progress = 0;
                backgroundWorker.ReportProgress(progress, new ProgressInformation("Creating Folder for Driver Packages in Configuration Manager.", String.Empty, progress));
                // The folder node is the same fixed node for every package, and its result is not
                // checked.
                sccmObjectInstaller.ProcessTorritixDriverPackageImportXmlNode(GetFolderXmlNode(sccmObjectInstaller, driverPackage));

                //Create the Driver Packages
                backgroundWorker.ReportProgress(progress, new ProgressInformation("Creating Driver Package in Configuration Manager.", driverPackage.Name, progress));
                // The package node's ID matches the PackageID used in each driver node, which
                // links the drivers to this package.
                if (sccmObjectInstaller.ProcessTorritixDriverPackageImportXmlNode(GetDriverPackageXmlNode(driverPackage)) != SccmObjectInstaller.InstallerReturnValue.DPC_SUCCESS)
                {
                    progress = 50;
                    details = new List<DetailsSection>();
                    newDetailSection = new DetailsSection();
                    newDetailSection.SectionTitle = "Driver Package: " + driverPackage.Name;
                    newDetailSection.SectionContent = "Failed to create Driver Package in Configuration Manager.";
                    details.Add(newDetailSection);
                    backgroundWorker.ReportProgress(progress, new ProgressInformation("Failed to create Driver Package in Configuration Manager.", String.Empty, details, progress));
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-CDQ02", "Failed to create driver package in Configuration Manager");
                    // Returns before any content distribution, even for packages already created
                    // earlier in this loop.
                    return false; //ERROR
                }

                progress = 100;
                details = new List<DetailsSection>();
                newDetailSection = new DetailsSection();
                newDetailSection.SectionTitle = "Driver Package: " + driverPackage.Name;
                newDetailSection.SectionContent = "Driver Package successfully created.";
                details.Add(newDetailSection);
                backgroundWorker.ReportProgress(progress, new ProgressInformation("Driver Package successfully created in Configuration Manager.", "See Details for more information", details, progress));
                // Driver import starts only after the package exists, since every driver node
                // references its ID; the import result is not checked.
                Log.Write(LogLevelEnum.ERROR, "SUTILS-CDQ03", "Successfully created driver package in Configuration Manager: " + driverPackage.Name);
               
                //import storage driver inf files            
                ImportStorageInfFiles(sccmObjectInstaller, cabInformation, driverPackage, backgroundWorker);

                
            }

            // Distribution happens only after all packages and drivers are in place.
            foreach (DriverPackage driverPackage in driverPackageList)
            {
                backgroundWorker.ReportProgress(90, new ProgressInformation("Distributing Package Content to Distribution Point(s)", "", 90));

                // With an empty list of distribution points, no distribution is attempted.
                if (distributionPoints.Count > 0)
                {
                    // Looks the package up again by name, type and version to get its
                    // site-assigned PackageID.
                    IResultObject driverPackageResultObject = IntegrationKitUtilities.GetPackageByName(sccmObjectInstaller.Connection, driverPackage.Name, IntegrationKitUtilities.PackageType.Driver, driverPackage.Version);
                    if (Array.FindAll(driverPackageResultObject.PropertyNames, delegate (string s) { return s.Equals("PackageID"); }) == null)
                    {
                        Log.Write(LogLevelEnum.ERROR, "SUTILS-CDQ04", " Failed to retrieve package ID");

                    }
                    // Reads PackageID from the found object; a null lookup result throws here.
                    var PkgID = driverPackageResultObject["PackageID"].StringValue;
                    ManageAndUpdatePackage(backgroundWorker, PkgID, driverPackage.Name, distributionPoints);

                }
            }

            return true; //SUCCESS
        }


        ///<summary>
        /// Method to manage and update the package
        /// </summary>
        /// <param name="backgroundWorker">Processing thread to track progress</param>
        /// <param name="PkgID">package to be processed</param>
        /// <param name="uniquePackageName">name to be used to display with the result</param>
        /// <param name="distributionPoints">distribution points to assign the package to</param>
        private void ManageAndUpdatePackage(BackgroundWorker backgroundWorker, String PkgID, String uniquePackageName,List<string> distributionPoints)
        {
            // Assigns the package to the given distribution points, asks for a content update and
            // reports which assignments succeeded.
            Log.Write(LogLevelEnum.INFO, "SUTILS-MAU01", string.Format("Update package content to selected distribution point(s): {0} ", uniquePackageName));
            try
            {
                DistributionPoint distributionPoint = new DistributionPoint(this.Connection);
                // The returned dictionary maps each distribution point to whether its assignment
                // succeeded.
                Dictionary<string, Boolean> dic = distributionPoint.AssignPackageToDistributionPoints(PkgID, distributionPoints);

                // A null result means the content update failed; that is logged, but no exception
                // is thrown.
                IResultObject updatedResultObect = IntegrationKitUtilities.UpdateTheDP(this.Connection, PkgID, IntegrationKitUtilities.PackageType.Driver);
                int srNo = 1;
                List<DetailsSection> details = new List<DetailsSection>();
                DetailsSection newDetailSection = new DetailsSection();
                newDetailSection.SectionTitle = "Distributed Package Content to below Distribution Point(s) for package: " + uniquePackageName;
                details.Add(newDetailSection);
                // The section object is reported before its content is filled in; the loop below
                // appends to that same object.
                backgroundWorker.ReportProgress(100, new ProgressInformation("Task Sequence", string.Empty, details, 100));

                // Numbers follow each point's position in the dictionary, and only successes are
                // listed; for example {A:true, B:false, C:true} gives "(1)A" and "(3)C".
                foreach (KeyValuePair<string, Boolean> keyValue in dic)
                {
                    if (keyValue.Value == true)
                        newDetailSection.SectionContent += "\n\t(" + srNo.ToString() + ")" + keyValue.Key;
                    srNo++;
                }
                // On update failure only the section title is changed.
                if (updatedResultObect == null)
                {
                    newDetailSection.SectionTitle = "Update content to Distributed point failed" + uniquePackageName;
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-MAU02", "Failed to update content to distributed point");
                }
                Log.Write(LogLevelEnum.ERROR, "SUTILS-MAU03", string.Format("Successfully updated content to distributed point(s): {0} ", uniquePackageName));
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.ERROR, "SUTILS-MAU04", string.Format("An exception occurred: {0}", ex.Message));

                // The error is logged and rethrown to the caller.
                throw ex;
            }
        }


        /// <summary>
        /// method to retrieve the driver package based on driver information populated
        /// </summary>
        /// <param name="driverPackage">drvier package list that is to be created</param>
        /// <returns>driver package xml node</returns>
        private XmlNode GetDriverPackageXmlNode(DriverPackage driverPackage)
        {

            // Fills the package template by plain string replacement; the values are not
            // XML-escaped, so markup characters in a name or description affect parsing.
            string driverPackageXml = DRIVER_PACKAGE_XML_TEMPLATE;

            // The ID is PackageID_Platform_OSType_Architecture in upper case; for example P1, M1,
            // win10, x64 give "P1_M1_WIN10_X64". The driver nodes use the same expression for
            // %PACKAGE_ID%.
            driverPackageXml = driverPackageXml.Replace("%ID%", (driverPackage.PackageID + "_" + driverPackage.Platform + "_" + driverPackage.OSType + "_" + driverPackage.Architecture).ToUpper());
            driverPackageXml = driverPackageXml.Replace("%NAME%", driverPackage.Name);
            driverPackageXml = driverPackageXml.Replace("%DESCRIPTION%", driverPackage.Description);
            driverPackageXml = driverPackageXml.Replace("%VERSION%", driverPackage.Version);
            driverPackageXml = driverPackageXml.Replace("%PACKAGE_SOURCE_PATH%", driverPackage.PkgSourcePath);
            // Storage driver packages go to a separate console folder; every other type goes to
            // the system CAB folder.
            driverPackageXml = driverPackageXml.Replace("%FOLDER_NAME%", driverPackage.DriverPackageType == DriverPackage.PackageType.StorageDriver ? "Torritix XP Storage Driver Packages" : "Torritix System Cab Driver Packages");

            XmlDocument driverPackageXmlNode = new XmlDocument();
            driverPackageXmlNode.LoadXml(driverPackageXml);
            // FirstChild of the parsed document is the DriverPackage element.
            return driverPackageXmlNode.FirstChild;
        }


        /// <summary>
        /// method to retrieve the inf file xml node
        /// </summary>
        /// <param name="cabInformation">cab file information based on the driver cab file selected</param>
        /// <param name="driverPackage">driver package list created for driver packages that need to be created</param>
        /// <param name="releaseID">release ID</param>
        /// <param name="infFileName">name of the INF file to populate on the xml node</param>
        /// <returns>Inf file xml node</returns>
        private XmlNode GetInfXmlNode(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, CabInformation cabInformation, DriverPackage driverPackage, string releaseID, string infFileName, DriverType driverType)
        {
            // No node is built for an empty name or for any name containing "autorun.inf"; the
            // caller treats null as "skip".
            if (String.IsNullOrEmpty(infFileName))
            {
                return null;
            }
            // The check is case-sensitive, so "Autorun.inf" still gets a node.
            if (infFileName.Contains("autorun.inf"))
            {
                return null;
            }

            sccmObjectInstaller.WriteDriverImportLog(": GetInfXmlNode :InfFileName is + " + infFileName + Environment.NewLine);
            // Tags each driver with five categories: platform, OS type, architecture and CAB
            // version, all upper-cased, plus the fixed "DRIVER".
            string categoryXml = CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.Platform.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.OSType.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.Architecture.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.Version.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", "DRIVER");

            // The driver path is the folder of the located INF. If GetInfFilePath returns null,
            // the path is null and %DRIVER_PATH% is replaced with an empty string.
            string infPath = Path.GetDirectoryName(GetInfFilePath(infFileName, cabInformation) is string infFile ? Path.GetFullPath(infFile) : null);

            string infXml = INF_XML_TEMPLATE;
            // The ID is DRVR_, then the release ID, the file name without extension and UniqueBit;
            // for example release R1, "\win10\x64\net\e1d.inf" and counter 7 give "DRVR_R1_e1d_7".
            infXml = infXml.Replace("%ID%", "DRVR_" + releaseID + "_" + Path.GetFileNameWithoutExtension(infFileName) + "_" + UniqueBit);
            infXml = infXml.Replace("%DRIVER_PATH%", infPath);
            infXml = infXml.Replace("%CATEGORIES%", categoryXml);
            infXml = infXml.Replace("%INF_FILE%", Path.GetFileName(infFileName));

            // Links the driver to its package using the same ID formula as
            // GetDriverPackageXmlNode.
            string infXmlNode = infXml.Replace("%PACKAGE_ID%", (driverPackage.PackageID + "_" + driverPackage.Platform + "_" + driverPackage.OSType + "_" + driverPackage.Architecture).ToUpper());
            // Incremented after the ID is used, so the next node built on this instance gets the
            // next number.
            UniqueBit++;

            XmlDocument driverXmlDoc = new XmlDocument();
            sccmObjectInstaller.WriteDriverImportLog(": GetInfXmlNode :" + infXmlNode + Environment.NewLine);
            driverXmlDoc.LoadXml(infXmlNode);

            return driverXmlDoc.FirstChild;
        }

        /// <summary>
        /// method to retrieve the oem file xml node
        /// </summary>
        /// <param name="cabinformation">cab file information based on the driver cab file selected</param>
        /// <param name="driverPackage">driver package list created for driver packages that need to be created</param>
        /// <param name="releaseID">release ID</param>
        /// <param name="oemFileName">name of the oem file to populate on the xml node</param>
        /// <returns>Oem file xml node</returns>
        private XmlNode GetOemXmlNode(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, CabInformation cabinformation, DriverPackage driverPackage, string releaseID, string oemFileName, DriverType driverType)
        {
            // Same rules as the INF builder, but the skipped name is "autorun.oem".
            if (String.IsNullOrEmpty(oemFileName))
            {
                return null;
            }
            if (oemFileName.Contains("autorun.oem"))
            {
                return null;
            }

            // Uses the same five category tags as INF drivers.
            string categoryXml = CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.Platform.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.OSType.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.Architecture.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", driverPackage.Version.ToUpper()) +
                                 CATEGORIES_XML_TEMPLATE.Replace("%CATEGORY_NAME%", "DRIVER");

            // The OEM file is located by the same file-name search used for INF files.
            string oemPath = Path.GetDirectoryName(GetInfFilePath(oemFileName, cabinformation) is string oemFile ? Path.GetFullPath(oemFile) : null);

            string oemXml = OEM_XML_TEMPLATE;
            // Uses the same ID pattern as INF nodes and shares the UniqueBit counter with them.
            oemXml = oemXml.Replace("%ID%", "DRVR_" + releaseID + "_" + Path.GetFileNameWithoutExtension(oemFileName) + "_" + UniqueBit);
            oemXml = oemXml.Replace("%DRIVER_PATH%", oemPath);
            oemXml = oemXml.Replace("%CATEGORIES%", categoryXml);
            oemXml = oemXml.Replace("%OEM_FILE%", Path.GetFileName(oemFileName));

            string oemXmlNode = oemXml.Replace("%PACKAGE_ID%", (driverPackage.PackageID + "_" + driverPackage.Platform + "_" + driverPackage.OSType + "_" + driverPackage.Architecture).ToUpper());

            Log.Write(LogLevelEnum.INFO, "SUTILS-GON04", string.Format("xml string: {0} ", (oemXmlNode  + Environment.NewLine)));

            // Advances the shared counter so that INF and OEM IDs do not repeat within this
            // instance.
            UniqueBit++;
            
            XmlDocument driverXmlDoc = new XmlDocument();
            driverXmlDoc.LoadXml(oemXmlNode);

            return driverXmlDoc.FirstChild;
        }
        /// <summary>
        /// Method to retrieve folder xml Node
        /// </summary>
        /// <param name="driverPackage">driver package containing driver information for the specific driver folder</param>
        /// <returns>driver folder xml node</returns>
        private XmlNode GetFolderXmlNode(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, DriverPackage driverPackage)
        {
            // Builds the one fixed folder node for driver packages; neither parameter affects the
            // result.
            string driverXml = String.Empty;
            // The folder ID, name and object type are constants, so every call yields the same
            // node.
            driverXml = FOLDER_XML_TEMPLATE.Replace("%FOLDER_ID%", "TORRITIX_DRIVER_PKG").Replace("%FOLDER_NAME%", "Torritix System Cab Driver Packages").Replace("%OBJECT_TYPE%", "DriverPackage");
            // The folder element is wrapped in Folders, and FirstChild returns that wrapper
            // element.
            driverXml = "<Folders>" + driverXml + "</Folders>";

            XmlDocument driverXmlDoc = new XmlDocument();
            driverXmlDoc.LoadXml(driverXml);

            return driverXmlDoc.FirstChild;
        }

        #endregion

    }
}
