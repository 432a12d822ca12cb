/*
 * Creates new WinPE boot image packages on a Configuration Manager site from a driver cab, then
 * distributes them. Existing boot image packages are read over the WQL connection into BootImage
 * objects. Names and descriptions that carry the cab version are derived from them, and three XML
 * templates are filled to describe the new package and its driver injection. CreateBootImage runs
 * the whole sequence: it extracts the cab, copies drivers to the site share, then for each image
 * builds the package XML, creates the WIM, re-reads the package, injects drivers and reports a
 * summary. It then distributes the packages to the chosen distribution points and deletes the
 * copied driver folder. Progress and detail sections go to the caller through
 * BackgroundWorker.ReportProgress, and the only state the methods share is the Connection field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.Threading;
using System.IO;


using Torritix.CommandIntegrationSuite.SccmUtils.Properties;
using Torritix.CommonFramework.Logging;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Ionic.Zip;


namespace Torritix.CommandIntegrationSuite.SccmUtils
{

    /// <summary>
    /// Methods that need an installer either build a new SccmObjectInstallerTorritixExtensions from
    /// Connection or receive one as a parameter. None of them keep the installer between calls.
    /// </summary>
    public class BootImageUtils
    {
        #region Constants

        /// <summary>
        /// _CreateBootImage reports this string as its progress status and writes the matching
        /// title string to the log.
        /// </summary>
        public const String CREATING_BOOT_IMAGE_STATUS_STRING = "Creating WinPE boot image...";

        public const String CREATING_BOOT_IMAGE_TITLE_STRING = "Creating WinPE boot image";

        public const String CREATED_BOOT_IMAGE_STATUS_STRING = "WinPE boot image created";

        public const String CREATED_BOOT_IMAGE_TITLE_STRING = "WinPE boot image created";

        /// <summary>
        /// CreateBootImagePackageXml fills each %NAME%-style placeholder with string.Replace, which
        /// replaces every occurrence. %ARCHITECTURE% appears three times, so for x64 the package ID
        /// becomes OEM_BOOT_IMAGEx64. Values go in as raw text without XML escaping, so a name or
        /// description that contains characters such as &amp; or &lt; makes the later LoadXml call
        /// throw.
        /// </summary>
        private const String _BootImageXmlTemplate =
                @"<WinPEImage>
                <DriverCab Architecture=""%ARCHITECTURE%"" version=""%DRIVER_VERSION%"" PackageSourcePath=""%DRIVER_PACKAGE_SOURCE_PATH%""></DriverCab> 
                <BootImagePackage Action=""CreateFromExistingWim"" ID=""OEM_BOOT_IMAGE%ARCHITECTURE%"">
                    <Name>%NAME%</Name>
                    <Description>%DESCRIPTION%</Description>
                    <Version>%BOOT_IMAGE_VERSION%</Version>
                    <Architecture>%ARCHITECTURE%</Architecture>
                    <PackageType>BOOT_IMAGE</PackageType>
                    <PkgSourcePath IsRelative=""false"">%BOOT_IMAGE_PACKAGE_SOURCE_PATH%</PkgSourcePath> 
                    <EnableLabShell>true</EnableLabShell>
                    <MinOsVersion>%MIN_OS_VERSION%</MinOsVersion>
                    <ImageImportPath>%NEW_BOOT_IMAGE_PATH%</ImageImportPath> 
                    <ImportFromWaikOptions><AddPackage>WinPE-HTA-Package</AddPackage></ImportFromWaikOptions> 
                </BootImagePackage>
              </WinPEImage>";

        /// <summary>
        /// PackageToModify receives the generated boot image name. %IMPORT_DRIVERS% receives the
        /// concatenated ImportDriver elements that CreateInjectChangesNode builds, one for each
        /// .inf file.
        /// </summary>
        private const String _BootImagePackageInjectChangesXmlTemplate =
            @"<BootImagePackage_InjectChanges ID=""OEM_BOOT_IMAGE_CHANGES"">
                  <PackageToModify>%NAME%</PackageToModify>
                  <ImportDrivers>%IMPORT_DRIVERS%</ImportDrivers>
              </BootImagePackage_InjectChanges>";

        /// <summary>
        /// One ImportDriver element is emitted for each .inf path found. Its CopyToWimPath is
        /// always Windows.
        /// </summary>
        private const String _ImportDriverXmlTemplate =
                      @"<ImportDriver>
                  <DriverSourcePath IsRelative=""false"">%DRIVER_SOURCE_PATH%</DriverSourcePath>
                  <CopyToWimPath>Windows</CopyToWimPath>
              </ImportDriver>";

        #endregion

        /// <summary>
        /// Set once by the constructor and read by every method that queries or changes the site,
        /// including the site code and server name lookup in CreateBootImage.
        /// </summary>
        public WqlConnectionManager Connection;

        /// <summary>
        /// The signature matches CreateBootWim, so _CreateBootImage can start it with BeginInvoke
        /// and poll installer progress messages while the WIM is built.
        /// </summary>
        private delegate Message SccmLoggerDelegate(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, XmlNode bootImagePackageNode, FileInfo objFileInfo);

        public BootImageUtils(WqlConnectionManager Connection)
        {
            this.Connection = Connection;
        }

        /// <summary>
        /// Returns the boot image description.
        /// </summary>
        /// <param name="currentDescription">The current description.</param>
        /// <param name="cabVersion">The cab version.</param>
        /// <returns></returns>
        public String GetBootImageDescription(String currentDescription, String cabVersion)
        {

            // Called by CreateBootImagePackageXml with the site image's current description and
            // the cab version. The returned text is written into the new package's Description.
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBD01",
                      String.Format("Get boot image description with: {0} {1} ", currentDescription, cabVersion));

            // Lines are split on Environment.NewLine and empty entries are dropped, so blank lines
            // vanish from the result: "A\r\n\r\nB" is rebuilt as "A\r\nB". A null description
            // throws at this call.
            string[] descriptionSplitByLines = currentDescription.Split(new string[] { Environment.NewLine },
                                                                        StringSplitOptions.RemoveEmptyEntries);
            // Once one line has taken the cab version, every later line is copied unchanged, even
            // if it also matches.
            bool versionAlreadyInDescription = false;
            StringBuilder newDescription = new StringBuilder(string.Empty);

            foreach (string description in descriptionSplitByLines)
            {
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBD02",
                          String.Format("Checking for version: {0}", description));

                string desc = description;
                //only update first version number found

                if (!versionAlreadyInDescription)
                {
                    // Matches any line with text before " Version:". For example, "Contains
                    // Torritix Drivers Version: A01" with cabVersion "A02" becomes "Contains
                    // Torritix Drivers Version: A01,A02". _GetTorritixDriverVersionList later
                    // splits this list on commas.
                    Regex r = new Regex(@".* Version:(?<version>.*)$",
                                                RegexOptions.Compiled);
                    // The pattern needs a space directly before "Version:", and the text before
                    // that space may be empty. " Version:A01" matches, but a line that begins with
                    // "Version:" does not, and such a line gets a new version line appended after
                    // it.
                    Match m = r.Match(desc);

                    if (m.Success)
                    {
                        versionAlreadyInDescription = true;
                        desc += "," + cabVersion;

                        Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBD03",
                          String.Format("Match found: {0}", desc));
                    }
                }

                // A separator is added only between lines, so the result never starts or ends with
                // a newline.
                newDescription.Append((newDescription.Length > 0 ? Environment.NewLine : "") + desc);
            }

            // When no line matched, a new line is added in the same "... Version: X" form, so the
            // regex finds it on later reads. An empty description splits into no lines, so it
            // yields just "Contains Torritix Drivers Version: A05" for cab A05.
            if (!versionAlreadyInDescription)
            {
                newDescription.Append((newDescription.Length > 0 ? Environment.NewLine : "") +
                                      "Contains Torritix Drivers Version: " + cabVersion);

                Log.Write(LogLevelEnum.INFO, "SUTILS-GBD04",
                          String.Format("No match found: {0}", cabVersion));
            }

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBD05",
                          String.Format("Boot image description: {0}", newDescription.ToString()));

            return newDescription.ToString();
        }

        /// <summary>
        /// Uses strict mode: rows that fail to read are reported by name and left out of the
        /// caller's list.
        /// </summary>
        public List<string> GetBootImages(List<BootImage> bootImages)
        {

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBI01", "Get boot images without includeAll");

            return GetBootImages(bootImages, false);
        }

        /// <summary>
        /// Rows are appended to the caller's list, which is not cleared first. The returned list
        /// holds the names of rows whose reading threw. In includeAll mode no name is ever added to
        /// it, so it comes back empty.
        /// </summary>
        public List<string> GetBootImages(List<BootImage> bootImages, bool includeAll)
        {
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-BIM01",
                          String.Format("Add boot images with includeAll: {0}", includeAll.ToString()));

            // The installer is used here only for its Connection.
            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);

            List<IResultObject>
                objResultBootImages =
                    IntegrationKitUtilities.GetAllPackagesByType(sccmObjectInstaller.Connection,
                                                                  IntegrationKitUtilities.PackageType.BOOT_IMAGE);

            // The BootImage variable sits outside the loop, so the catch block sees whatever
            // object was last assigned to it.
            BootImage bootImage = null;
            string name = String.Empty;
            List<string> bootImageErrorList = new List<string>();
            foreach (IResultObject bootImageRow in objResultBootImages)
            {
                try
                {
                    // The name is reset before reading, so a row whose Name read throws is
                    // reported as an empty string rather than the previous row's name.
                    name = String.Empty;
                    name = bootImageRow["Name"].StringValue;
                    bootImage = new BootImage(name, bootImageRow.Properties["Architecture"].StringValue);
                    bootImage.PackageID = bootImageRow["PackageID"].StringValue;
                    bootImage.PkgSourcePath = bootImageRow["PkgSourcePath"].StringValue;
                    // The original source path is kept separately because RefreshBootImage later
                    // overwrites PkgSourcePath with the new package's value. _CreateWorkSummary
                    // shows this copy under the source image details.
                    bootImage.SourcePkgSourcePath = bootImage.PkgSourcePath;
                    bootImage.SourceOSVersion = bootImageRow["Version"].StringValue;
                    bootImage.Description = bootImageRow["Description"].StringValue;
                    // The driver version list is parsed from the description before OSVersion, so
                    // it is set even when the version parse below throws.
                    bootImage.TorritixDriverVersionList = _GetTorritixDriverVersionList(bootImage.Description);
                    // System.Version needs at least major and minor. "6.1.7600.16385" parses, but
                    // "6" or an empty value throws, which sends the row to the catch block.
                    bootImage.OSVersion = new Version(bootImageRow["Version"].StringValue);
                    // The image is added only after every field has been read, so in strict mode
                    // the list holds only fully read images.
                    bootImages.Add(bootImage);

                    Log.Write(LogLevelEnum.INFO, "SUTILS-BIM02",
                          String.Format("Boot Image Name: {0}", name));

                    Log.Write(LogLevelEnum.INFO, "SUTILS-BIM02",
                          String.Format("Boot Image package id: {0}", bootImage.PackageID));

                    Log.Write(LogLevelEnum.INFO, "SUTILS-BIM02",
                          String.Format("Boot Image source path: {0}", bootImage.PkgSourcePath));

                    Log.Write(LogLevelEnum.INFO, "SUTILS-BIM02",
                          String.Format("Boot Image OS version: {0}", bootImage.SourceOSVersion));

                    Log.Write(LogLevelEnum.INFO, "SUTILS-BIM03", "Successfully added boot image");
                }
                catch (Exception e)
                {
                    if (includeAll)
                    {
                        // In includeAll mode the image is added with whatever fields were set
                        // before the failure. For example, an image whose Version string fails to
                        // parse is added without OSVersion.
                        bootImages.Add(bootImage);
                        Log.Write(LogLevelEnum.INFO, "SUTILS-BIM04", "Adding all boot images");
                    }
                    else
                    {
                        bootImageErrorList.Add(name);

                        Log.Write(LogLevelEnum.INFO, "SUTILS-BIM05", String.Format("An exception occured: {0}", e.Message));
                    }
                }
            }

            return bootImageErrorList;
        }

        #region Refresh Boot Image

        /// <summary>
        /// Gets the boot images to re-create.
        /// </summary>
        /// <param name="bootImageList">The boot image list.</param>
        /// <param name="cabInformation">The cab information.</param>
        /// <returns></returns>
        public List<BootImage> GetBootImagesToRecreate(List<BootImage> bootImageList, CabInformation cabInformation)
        {
            // All site boot images are loaded with includeAll, so rows that only partly read are
            // still candidates for matching.
            List<BootImage> bootImages = new List<BootImage>();
            GetBootImages(bootImages, true);
            List<BootImage> recreatedBootImages = new List<BootImage>();

            string generatedBootImageName;
            // Records the generated names already matched, so each name contributes at most one
            // site image. This holds even when several requested images, or several site images,
            // share that name.
            Hashtable bootImageNames = new Hashtable();

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBR01", "Recreating boot images");
            foreach (BootImage bootImage in bootImageList)
            {
                // For example, a requested x64 image on OS 6.1 with cab A05 yields "<prefix with
                // Win7PE> (A05) x64". The site image whose SourceName equals that text, ignoring
                // case, is returned.
                generatedBootImageName = GenerateBootImageName(bootImage, cabInformation);

                foreach (BootImage existingBootImage in bootImages)
                {
                    if (existingBootImage.SourceName.Equals(generatedBootImageName, StringComparison.InvariantCultureIgnoreCase) && !bootImageNames.ContainsKey(generatedBootImageName))
                    {
                        // The site's BootImage object is returned, not the requested one, so
                        // callers receive the package data as read from the site.
                        recreatedBootImages.Add(existingBootImage);
                        bootImageNames.Add(generatedBootImageName, generatedBootImageName);

                        Log.Write(LogLevelEnum.DEBUG, "SUTILS-GBR03", String.Format("Successfully recreated boot image: {0}", generatedBootImageName));
                    }
                }
            }

            return recreatedBootImages;
        }

        /// <summary>
        /// Generates the name of the boot image.
        /// </summary>
        /// <param name="bootImage">The boot image.</param>
        /// <param name="cabInformation">The cab information.</param>
        /// <returns></returns>
        public string GenerateBootImageName(BootImage bootImage, CabInformation cabInformation)
        {
            // The prefix depends on OS version. 6.1 turns "WinPE" into "Win7PE", 6.0 turns it into
            // "VistaPE", and anything else leaves it unchanged. For example, prefix "Torritix
            // WinPE", cab "A05" and x64 on 6.1 give "Torritix Win7PE (A05) x64".
            if (((bootImage.OSVersion.Major == 6) && (bootImage.OSVersion.Minor == 1)))
            {
               // string.Replace changes every "WinPE" in the resource prefix, not only the first
               // one. The architecture is appended exactly as stored on the BootImage.
               return Resources.TorritixWinPEPrefix.Replace(@"WinPE", @"Win7PE") + " (" + cabInformation.Version + ") " + bootImage.Architecture;  
            }
            else if ((bootImage.OSVersion.Major == 6) && (bootImage.OSVersion.Minor == 0))
            {
                return Resources.TorritixWinPEPrefix.Replace("WinPE", "VistaPE") + " (" + cabInformation.Version + ") " + bootImage.Architecture;
            }
            else
            {
                return Resources.TorritixWinPEPrefix.Replace("WinPE", "WinPE") + " (" + cabInformation.Version + ") " + bootImage.Architecture;
            }
        }

        #endregion

        #region Delete Boot Image

        /// <summary>
        /// Deletes the boot image.
        /// </summary>
        /// <param name="sccmObjectInstaller">The SCCM object installer.</param>
        /// <param name="bootImageList">The boot image list.</param>
        /// <exception cref="System.Exception">
        /// </exception>
        public void DeleteBootImages(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, List<BootImage> bootImageList)
        {
            // Images are deleted one at a time in list order. The first failure throws, so images
            // earlier in the list stay deleted and later ones are not attempted.
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-DBI01", "Deleting boot images");
            IntegrationKitUtilities integrationKitUtilities = new IntegrationKitUtilities();

            foreach (BootImage bootImage in bootImageList)
            {
                // The package is located by SourceName and SourceOSVersion, which are the values
                // read from the site, not the generated Name.
                if (!integrationKitUtilities.DeletePackage(
                    sccmObjectInstaller.Connection, bootImage.SourceName,
                    IntegrationKitUtilities.PackageType.BOOT_IMAGE, bootImage.SourceOSVersion))
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-DBI02", String.Format("Failed to delete boot image: {0}", bootImage.SourceName));

                    throw new Exception("Failed to delete Boot Image: "
                                        + bootImage.SourceName + "["
                                        + bootImage.PackageID + "].");
                }

                Log.Write(LogLevelEnum.INFO, "SUTILS-DBI03", String.Format("Successfully deleted boot image: {0}", bootImage.SourceName));
            }
        }

        #endregion

        #region Refresh Boot Image List

        /// <summary>
        /// Refresh the boot image.
        /// </summary>
        /// <param name="bootImage"></param>
        public void RefreshBootImage(BootImage bootImage)
        {
            // Re-reads a boot image package by its current Name and OSVersion and copies the
            // site's values onto the object. CreateBootImage calls it after creation, when Name
            // already holds the generated name, so the object then describes the new package.
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-RBI01", "Refresh boot image");
            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
            
            IResultObject bootImageRow =
                    IntegrationKitUtilities.GetPackageByName(
                        sccmObjectInstaller.Connection, bootImage.Name,
                        IntegrationKitUtilities.PackageType.BOOT_IMAGE, bootImage.OSVersion.ToString());
            // When no package matches, the method returns silently and the object keeps all its
            // earlier values.
            if (bootImageRow == null)
            {
                return;
            }
            // The architecture is applied through SetArchitectureUsingCode here, while
            // GetBootImages passes the same property to the BootImage constructor.
            bootImage.SetArchitectureUsingCode(bootImageRow.Properties["Architecture"].StringValue);
            bootImage.PackageID = bootImageRow["PackageID"].StringValue;
            // PkgSourcePath and PackageID are overwritten, while SourceName and
            // SourcePkgSourcePath are left alone. This lets the summary still show the original
            // image's details.
            bootImage.PkgSourcePath = bootImageRow["PkgSourcePath"].StringValue;
            bootImage.SourceOSVersion = bootImageRow["Version"].StringValue;
            bootImage.Description = bootImageRow["Description"].StringValue;
            bootImage.TorritixDriverVersionList = _GetTorritixDriverVersionList(bootImage.Description);
            // Parsing the site's version string throws for a value with fewer than two parts, and
            // the exception reaches the caller.
            bootImage.OSVersion = new Version(bootImageRow["Version"].StringValue);

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-RBI02",
                          String.Format("Boot Image Package ID: {0}", bootImageRow["PackageID"].StringValue));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-RBI02",
                          String.Format("Boot Image Package Source Path: {0}", bootImageRow["PkgSourcePath"].StringValue));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-RBI02",
                          String.Format("Boot Image Source OS Version: {0}", bootImageRow["Version"].StringValue));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-RBI02",
                          String.Format("Boot Image Description: {0}", bootImageRow["Description"].StringValue));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-RBI02",
                          String.Format("Boot Image Source OS Version: {0}", bootImageRow["Version"].StringValue));

        }

        #endregion

        #region Boot Images Operations

        /// <summary>
        /// Always returns false, so CreateBootImagePackageXml always picks "SiteUncShare".
        /// </summary>
        public bool isAdminUI()
        {
            return false;
        }

        /// <summary>
        /// Boot images create the package XML.
        /// </summary>
        /// <param name="bootImage">The boot image.</param>
        /// <param name="cabInformation">The cab information.</param>
        /// <param name="NewImageParentDirectory">The new image parent directory.</param> 
        public XmlDocument CreateBootImagePackageXml(BootImage bootImage, 
                                                     CabInformation cabInformation,
                                                     String NewImageParentDirectory)
        {
            StringBuilder outxml = new StringBuilder();
            string bootImagePackageXml = _BootImageXmlTemplate;

            string relativeTo = isAdminUI()
                                    ? "AdminUILocalInstallDir"
                                    : "SiteUncShare";

            // Supplies the OS name, architecture and OS version of the cab drivers that match this
            // image. These feed the DriverCab path and the minimum OS version below.
            CabDriverInformation cabDriverInformation = cabInformation.GetCabDriverInformation(bootImage);
            // The description is built from the image's current description, which was read from
            // the site, so earlier cab versions stay listed.
            String bootImageDescription = GetBootImageDescription(bootImage.Description, cabInformation.Version);

            // This overwrites the image's Name as a side effect. It must happen before %NAME% is
            // filled, and RefreshBootImage, distribution and the work summary all rely on the new
            // name afterwards.
            bootImage.Name = GenerateBootImageName(bootImage, cabInformation);

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP01", "Creating boot image package xml");

            bootImagePackageXml = bootImagePackageXml.Replace("%NAME%", bootImage.Name);
            bootImagePackageXml = bootImagePackageXml.Replace("%DESCRIPTION%", bootImageDescription);
            bootImagePackageXml = bootImagePackageXml.Replace("%DRIVER_VERSION%", cabInformation.Version);
            bootImagePackageXml = bootImagePackageXml.Replace("%ARCHITECTURE%", bootImage.Architecture);

            // Produces a relative path "OSName\Architecture". CreateInjectChangesNode later
            // combines it with the cab's ExtractedPath to find the .inf files.
            bootImagePackageXml =
                bootImagePackageXml.Replace("%DRIVER_PACKAGE_SOURCE_PATH%", cabDriverInformation.OSName + Path.DirectorySeparatorChar + cabDriverInformation.Architecture).Replace(
                    "%RELATIVETO%", relativeTo);

            // For example, parent "D:\Images" and x86 give "D:\Images\x86\OEM_BOOT_IMAGE_x86.wim".
            // This path is also the one _CreateBootImage mounts to add the zip payload.
            bootImage.PkgPath = Path.Combine(NewImageParentDirectory, bootImage.Architecture)
                                + Path.DirectorySeparatorChar
                                + "OEM_BOOT_IMAGE_" + bootImage.Architecture + ".wim";

            bootImagePackageXml = bootImagePackageXml.Replace("%BOOT_IMAGE_VERSION%",
                                                              bootImage.OSVersion.ToString());

            // The driver OS major version is raised by four and its minor is kept. Driver OS
            // version 3.0 becomes "7.0" and 6.1 becomes "10.1".
            bootImagePackageXml =
                bootImagePackageXml.Replace("%MIN_OS_VERSION%",
                                            new Version(cabDriverInformation.OSVersion.Major + 4,
                                                        cabDriverInformation
                                                            .
                                                            OSVersion.Minor)
                                                .ToString());

            bootImagePackageXml =
                bootImagePackageXml.Replace("%NEW_BOOT_IMAGE_PATH%",
                                            bootImage.PkgPath);

            // Receives the PkgSourcePath held on the image at this point, which is the value read
            // from the site for the source image.
            bootImagePackageXml =
                bootImagePackageXml.Replace("%BOOT_IMAGE_PACKAGE_SOURCE_PATH%",
                                            bootImage.PkgSourcePath);


            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP02", "Boot image package xml information");

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP02",
                      String.Format("Boot image name: {0}", bootImage.Name));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP02",
                      String.Format("Boot image description: {0}", bootImageDescription));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP02",
                      String.Format("Boot image driver version: {0}", cabInformation.Version));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP02",
                      String.Format("Boot image architecture: {0}", bootImage.Architecture));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBP02",
                      String.Format("Boot image package path: {0}", bootImage.PkgPath));




            XmlDocument doc = new XmlDocument();
            // This parse is where a substituted value that breaks the markup surfaces, as an
            // XmlException thrown to the caller.
            doc.LoadXml(bootImagePackageXml);

            Log.Write(LogLevelEnum.INFO, "SUTILS-CBP03", "Successfully created package Xml");

            return doc;
        }

        /// <summary>
        /// Creates the inject changes node.
        /// </summary>
        /// <param name="bootImagePackageXml">The boot image package XML.</param>
        /// <param name="bootImage">The boot image.</param>
        /// <param name="cabInformation">The cab information.</param> 
        public XmlNode CreateInjectChangesNode(XmlDocument bootImagePackageXml, BootImage bootImage, CabInformation cabInformation)
        {

            StringBuilder importDriverXml = new StringBuilder("");
            string bootImageDriverFolderPath;
            string[] infFiles;
            //boot image driver details
            foreach (XmlNode node in bootImagePackageXml.SelectNodes("/WinPEImage/DriverCab"))
            {

                // The driver folder is the cab's extracted root plus the DriverCab
                // PackageSourcePath attribute. For example, "C:\Temp\cab" plus "Win7\x64" gives
                // "C:\Temp\cab\Win7\x64".
                bootImageDriverFolderPath = Path.Combine(cabInformation.ExtractedPath,
                    IntegrationKitUtilities.GetXmlAttribute(node, "PackageSourcePath"));
                // Searches all subfolders. The returned paths include the searched folder, so
                // every ImportDriver element carries a full path. A missing folder throws
                // DirectoryNotFoundException to the caller.
                infFiles = Directory.GetFiles(bootImageDriverFolderPath, "*.inf",
                    SearchOption.AllDirectories);

                for (int i = 0; i < infFiles.Length; i++)
                {
                    importDriverXml.Append(_ImportDriverXmlTemplate.Replace(
                        "%DRIVER_SOURCE_PATH%", infFiles[i]));
                }
            }

            // The name is read back from the generated document, so PackageToModify always equals
            // the name CreateBootImagePackageXml wrote.
            XmlNode bootImageNameNode = bootImagePackageXml.SelectSingleNode(
                "/WinPEImage/BootImagePackage/Name");
            string bootImageName = bootImageNameNode.InnerText;

            string injectChangesNode = _BootImagePackageInjectChangesXmlTemplate.Replace(
                "%NAME%", bootImageName);
            injectChangesNode = injectChangesNode.Replace(
                "%IMPORT_DRIVERS%", importDriverXml.ToString());

            // The fragment is created by the package document, so the returned node belongs to
            // that document.
            XmlDocumentFragment xfrag = bootImagePackageXml.CreateDocumentFragment();
            xfrag.InnerXml = injectChangesNode;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(injectChangesNode);

            // The template starts directly with its element, so FirstChild is the
            // BootImagePackage_InjectChanges element that ProcessBootImageInjection receives.
            return xfrag.FirstChild;
        }

        #endregion

        #region Create Boot Image

        public void CreateBootImage(List<BootImage> bootImageList, CabInformation cabInformation, 
                                    String NewImageParentDirectory,List<string> distributionPoints,
                                    ZipFile winPEZip,BackgroundWorker backgroundWorker)
        {
            // Entry point of the whole create sequence. Every outcome, including the early
            // failure, is reported through backgroundWorker instead of being thrown. The
            // exceptions are errors raised before the per-image loop and a zero count, which
            // throw.
            backgroundWorker.ReportProgress(0, new ProgressInformation("Gathering Boot Image Information...", "", 0));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI01", "Gathering Boot Image Information");

            int progress = 0;
            List<DetailsSection> errorMessages;
            DetailsSection errorMessage;

            int progressWeightPrep = 20,// Preparing boot image
                progressWeightInject = 30; // Injecting drivers

            // The arithmetic is integer, and the inject line uses the prep weight just updated.
            // With one image, remaining is 50, prep is 20 and inject is 30. With two images,
            // remaining is 20, prep is 80/2*20/50 = 16 and inject is 40*30/46 = 26. An empty list
            // divides by zero and throws before anything is reported beyond the first message.
            int remaining = Math.Max(20, 100 - bootImageList.Count
                                                * (progressWeightPrep + progressWeightInject));

            progressWeightPrep = (100 - remaining) / bootImageList.Count * progressWeightPrep / (progressWeightPrep + progressWeightInject);
            progressWeightInject = (100 - remaining) / bootImageList.Count * progressWeightInject / (progressWeightPrep + progressWeightInject);

            // Both values come from the connection's NamedValueDictionary. Without them the site
            // share path cannot be built.
            string siteCode = (string)Connection.NamedValueDictionary["ConnectedSiteCode"];
            string serverName = (string)Connection.NamedValueDictionary["ServerName"];
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI02",
                      String.Format("Site code: {0}", siteCode));
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI02",
                          String.Format("Server name: {0}", serverName));

            // If either value is missing, an error detail is reported at 100 and the method
            // returns before anything is extracted or created.
            if (String.IsNullOrEmpty(siteCode)
                || String.IsNullOrEmpty(serverName))
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-CBI03",
                      "Unable to create boot image as either the site code or the server name is not available");

                progress = 100;

                errorMessages = new List<DetailsSection>();
                errorMessage = new DetailsSection();
                errorMessage.SectionTitle = "Unable to create boot image: ";
                errorMessage.SectionContent = "Failed to create boot image as the site code or server name information is not available.";
                errorMessages.Add(errorMessage);
                backgroundWorker.ReportProgress(progress,
                    new ProgressInformation("Failed to create boot image.", String.Empty, errorMessages, progress));

                return;
            }

            // For example, server "cm01" and site code "P01" give "\\cm01\SMS_P01\".
            string siteUncPath = @"\\" + serverName + @"\" + @"SMS_" + siteCode + @"\";
            // The folder name is the cab file name without its extension. "drivers.cab" gives a
            // folder "drivers" under the site's OS driver package folder.
            string siteDriverFolderPath = Path.Combine(Path.Combine(siteUncPath, Resources.OSDriverPackageFolderPath),
                                                       Path.GetFileNameWithoutExtension(cabInformation.FileName));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI04",
                          String.Format("Extracting to folder: {0}", siteDriverFolderPath));

            // These fixed percentages (10 to 30) do not depend on the number of images. With two
            // images the loop then reports from 20.
            backgroundWorker.ReportProgress(10,
                    new ProgressInformation("Extracting to folder", "Extracting to folder..." + siteDriverFolderPath, 10));

            CabUtils cabUtils = new CabUtils(Connection);
            // The temporary extraction folder lives only until the relevant drivers are copied to
            // the site folder. The site folder is kept until distribution has finished.
            string tempDirectory = cabUtils.CreateTempDirectory();

            backgroundWorker.ReportProgress(15,
                    new ProgressInformation("Extracting all files from the cab ", cabInformation.FileName, 15));
            cabUtils.ExtractAllFromCab(cabInformation.FileName, tempDirectory,
                                       remaining, backgroundWorker, String.Empty);

            backgroundWorker.ReportProgress(20,
                    new ProgressInformation("Extraction completed", "Extraction completed", 20));
            
            backgroundWorker.ReportProgress(25,
                    new ProgressInformation("Copying relevant drivers to package folder", siteDriverFolderPath, 25));

            cabUtils.CopyRelevantDriversToPackageFolder(null, siteDriverFolderPath, tempDirectory);

            backgroundWorker.ReportProgress(30,
                    new ProgressInformation("Copied drivers to package folder successfully", String.Empty, 30));

            if (Directory.Exists(tempDirectory))
            {
                cabUtils.RecursiveDeleteDirectory(tempDirectory);
            }

            // One installer serves every image and the distribution step. _CreateBootImage polls
            // its progress log while it builds each WIM.
            SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);

            // Per-image progress starts at remaining and grows by the two weights for each image
            // that completes both steps.
            progress = remaining;

            int bootImageIndex = 0,
                successCount = 0;
            string status;
            XmlDocument bootImagePackageDoc;
            foreach (BootImage bootImage in bootImageList)
            {
                // The order per image matters. The XML step renames the image, the refresh finds
                // the new package by that name, and injection reuses the same XML document. Any
                // exception skips the rest of that image and the loop moves on to the next one.
                try
                {
                    // bootImageIndex is incremented before use, so the first image reads "Boot
                    // Image 1 of 3 ...".
                    status = "Boot Image " + (++bootImageIndex) + " of " + bootImageList.Count + " ...";

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI05", status);

                    backgroundWorker.ReportProgress(progress,
                            new ProgressInformation("Preparing to Create " + status, bootImage.Name, progress));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI06",
                          String.Format("Preparing to create: {0} {1}", status, bootImage.Name));

                    bootImagePackageDoc = CreateBootImagePackageXml(bootImage, cabInformation,
                                                                    NewImageParentDirectory);

                    backgroundWorker.ReportProgress(progress,
                            new ProgressInformation("Creating " + status, bootImage.Name, progress));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI07",
                          String.Format("Creating: {0} {1}", status, bootImage.Name));

                    // Throws when the WIM is not created, which skips the refresh, driver
                    // injection and successCount for this image.
                    _CreateBootImage(sccmObjectInstaller, bootImagePackageDoc, bootImage, cabInformation, winPEZip,
                        backgroundWorker);

                    // If the new package is not found by name, the image keeps the values it had
                    // before, and the summary shows those.
                    this.RefreshBootImage(bootImage);

                    progress += progressWeightPrep;

                    backgroundWorker.ReportProgress(progress,
                            new ProgressInformation("Injecting Drivers into " + status, bootImage.Name, progress));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI08",
                          String.Format("Injecting drivers into: {0} {1}", status, bootImage.Name));

                    _InjectDriversIntoBootImage(sccmObjectInstaller, bootImagePackageDoc, bootImage, cabInformation);

                    errorMessages = new List<DetailsSection>();
                    errorMessage = new DetailsSection();
                    errorMessage.SectionTitle = "Injected drivers into boot image successfully";
                    errorMessage.SectionContent = "Injected drivers into boot image successfully";
                    errorMessages.Add(errorMessage);

                    backgroundWorker.ReportProgress(progress,
                            new ProgressInformation("Injected drivers into boot image successfully",String.Empty, 
                                                    errorMessages,
                                                    progress));


                    progress += progressWeightInject;

                    backgroundWorker.ReportProgress(progress,
                            new ProgressInformation("Completed " + status, bootImage.Name,
                                                    _CreateWorkSummary(bootImage, cabInformation), progress));

                    Log.Write(LogLevelEnum.INFO, "SUTILS-CBI09",
                          String.Format("Completed: {0} {1}", status, bootImage.Name));

                    // Only images that reached this point are counted in the final "Created N boot
                    // images(s)" message.
                    ++successCount;
                }
                catch (Exception ex)
                {
                    // A failure is reported at 0 percent, but the progress variable is not reset,
                    // so the next image continues from its previous value.
                    backgroundWorker.ReportProgress(0, new ProgressInformation("Process Exception.", "Exception found  " + ex.Message + " EOM.", 0));
                    Log.Write(LogLevelEnum.INFO, "SUTILS-CBI10",
                          String.Format("An exception occured: {0}", ex.Message));
                }
            }

            //Distribute Package Content to distribution Points
            IResultObject packageMember;
            string packageID;
            // Runs for every image in the list, whether or not its creation succeeded. The lookup
            // by Name and OSVersion decides whether anything is distributed for it.
            foreach (BootImage bootImage in bootImageList)
            {
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI11",
                   String.Format("Distribute Package Content to distribution Points (if any selected); selected count = " + distributionPoints.Count));
                if (distributionPoints.Count > 0)
                {

                    backgroundWorker.ReportProgress(90, new ProgressInformation("Distributing Package Content to Distribution Point(s) for package: " + bootImage.Name, "", 90));
                    packageMember = IntegrationKitUtilities.GetPackageByName(sccmObjectInstaller.Connection, bootImage.Name, IntegrationKitUtilities.PackageType.BOOT_IMAGE, bootImage.OSVersion.ToString());

                    // Guards the PackageID indexer. A missing package or property is logged and
                    // that image is skipped.
                    if (packageMember == null || Array.FindAll(packageMember.PropertyNames, s => s.Equals("PackageID")).Length == 0)
                    {
                        Log.Write(LogLevelEnum.INFO, "SUTILS-CBI12",
                       "Error in retriving package ID");
                        continue;
                    }
                    packageID = packageMember["PackageID"].StringValue;
                    // Success or failure of distribution is reported by ManageAndUpdatePackage
                    // itself through the worker, and its return value is not used here.
                    ManageAndUpdatePackage(backgroundWorker, packageID, bootImage.Name, distributionPoints);
                }
            }

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBI13", "Deleting extracted driver CAB's");

            // The copied driver folder on the site share is removed after distribution, whatever
            // the outcome of the individual images.
            cabUtils.RecursiveDeleteDirectory(siteDriverFolderPath);

            backgroundWorker.ReportProgress(100,
                    new ProgressInformation("Process Complete.",
                    "Created " + successCount + " boot images(s). See Details below for more information. ", 100));

            Log.Write(LogLevelEnum.INFO, "SUTILS-CBI14",
                          String.Format("Successfully created boot image(s)"));
        }

        #endregion

        #region Private Boot Image Methods

        /// <summary>
        /// Ares the drivers allowed in boot image.
        /// </summary>
        /// <param name="bootImage">The boot image.</param>
        /// <param name="cabInformation">The cab information.</param>
        /// <returns></returns>
        public string AreDriversAllowedInBootImage(BootImage bootImage, CabInformation cabInformation)
        {
            // Returns an empty string when the cab's drivers may be added and a user-facing reason
            // otherwise. An image with no recorded driver versions always allows them.
            if ((bootImage.TorritixDriverVersionList == null) ||
                (bootImage.TorritixDriverVersionList.Count < 1))
            {
                return string.Empty;
            }

            try
            {
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-ADA01", "Checking driver version");

                // Trims the version, drops its first character and parses the rest as an integer,
                // so "A05" gives 5. Any parse failure here or in a list entry lands in the catch
                // block, and the method returns an empty string.
                int cabdriverVersion = int.Parse(cabInformation.Version.Trim().Substring(1));

                Log.Write(LogLevelEnum.DEBUG, "SUTILS-ADA02",
                          String.Format("CAB version: {0}", cabdriverVersion));
                bool isVersionSame = false,
                     isLowerVersion = false;

                int bootimageDriverVersion;
                foreach (string ver in bootImage.TorritixDriverVersionList)
                {
                    bootimageDriverVersion = int.Parse(ver.Substring(1));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-ADA03",
                          String.Format("Torritix driver version: {0}", bootimageDriverVersion));

                    // All entries are checked. For example, cab A05 with list A03,A07 sets
                    // isLowerVersion from A07. With list A05,A07 both flags are set, and the
                    // "same" message wins because it is tested first.
                    if (cabdriverVersion == bootimageDriverVersion)
                    {
                        isVersionSame = true;
                    }
                    else if (cabdriverVersion < bootimageDriverVersion)
                    {
                        isLowerVersion = true;
                    }
                }

                if (isVersionSame)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-ADA04",
                          String.Format("Cannot add drivers from cab file as the driver version is the same as the drivers in the boot image"));

                    return "Cannot add Drivers from Cab file because Driver version is same as those in the Boot Image: "
                           + Environment.NewLine +
                           bootImage.SourceName;
                }
                if (isLowerVersion)
                {

                    Log.Write(LogLevelEnum.INFO, "SUTILS-ADA05",
                          String.Format("Cannot add drivers from cab file as the driver version is lower than the drivers in the boot image"));

                    return "Cannot add Drivers from Cab file because Driver version is lower than those in the Boot Image: "
                           + Environment.NewLine +
                           bootImage.SourceName;
                }


            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-ADA06",
                          String.Format("An exception occurred: {0}", e.Message));
            }

            return string.Empty;
        }

        private List<String> _GetTorritixDriverVersionList(String description)
        {   
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-GDV01",
                          String.Format("Retrieve Torritix driver version"));

            // A null description throws here, outside any catch, so GetBootImages treats the row
            // as failed.
            string[] lines = description.Split(new string[] { Environment.NewLine },
                                                StringSplitOptions.RemoveEmptyEntries);
            List<string> versions = new List<string>();
            string versionString;

            foreach (string line in lines)
            {
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-GDV02",
                          String.Format("Attempting to extract driver version information"));

                // The leading .* is greedy, so on a line with two " Version:" markers the capture
                // takes the text after the last one.
                Regex r = new Regex(@".* Version:(?<version>.*)$",
                                            RegexOptions.Compiled);
                Match m = r.Match(line);
                if (m.Success)
                {
                    versionString = m.Result("${version}").Trim();

                    // An empty capture ends the search with an empty list. Later lines are not
                    // examined, even if they would match.
                    if (String.IsNullOrEmpty(versionString)) break;

                    Log.Write(LogLevelEnum.INFO, "SUTILS-GDV03",
                          String.Format("Successfully extracted version information"));

                    // "Contains ... Version: A01, A02" yields ["A01","A02"] once each entry is
                    // trimmed. Adjacent commas produce an empty entry, which is kept as "".
                    string[] listOfVersions = versionString.Split(',');
                    foreach (string version in listOfVersions)
                    {
                        Log.Write(LogLevelEnum.INFO, "SUTILS-GDV04",
                          String.Format("Version: {0}", version.Trim()));

                        versions.Add(version.Trim());
                    }
                    // Only the first line with a non-empty version capture contributes, which
                    // matches the line GetBootImageDescription appends to.
                    break;
                }   
            }

            Log.Write(LogLevelEnum.INFO, "SUTILS-GDV05",
                          String.Format("Successfully retrieved driver version list: {0}", versions.Count));

            return versions;
        }

        /// <summary>
        /// Runs on a thread-pool thread through SccmLoggerDelegate.BeginInvoke. Exceptions are
        /// caught and their text stored in the Message, so EndInvoke returns normally. IsSuccess is
        /// set only when the installer returns Success.
        /// </summary>
        private Message CreateBootWim(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, XmlNode bootImagePackageNode, FileInfo objFileInfo)
        {
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBW01", "Create Boot WIM");

            Message message = new Message();
            try
            {
                if (sccmObjectInstaller.CreateBootWim(bootImagePackageNode, objFileInfo)
                    == SccmObjectInstaller.InstallerReturnValue.Success)
                {
                    message.IsSuccess = true;

                    Log.Write(LogLevelEnum.INFO, "SUTILS-CBW02", "Successfully created Boot WIM");
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-CBW03",
                          String.Format("An exception occured: {0}", ex.Message));

                message.Text = ex.Message;
            }

            return message;
        }

        private void _CreateBootImage(SccmObjectInstallerTorritixExtensions sccmObjectInstaller,
                                      XmlDocument bootImagePackageXml, BootImage bootImage,
                                      CabInformation cabInformation, ZipFile winPEZip, BackgroundWorker backgroundWorker)
        {
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBJ01", "Create boot image");

            // The node passed to the installer is the BootImagePackage element of the document
            // built by CreateBootImagePackageXml.
            XmlNode bootImagePackageNode = bootImagePackageXml.SelectSingleNode(
                "/WinPEImage/BootImagePackage");

            string bootImageName = IntegrationKitUtilities.GetXmlNodeValue(bootImagePackageNode, ".//Name");

            List<DetailsSection> errorMessages;
            DetailsSection errorMessage;

            SccmLoggerDelegate createBootWim = this.CreateBootWim;
            // The percentages 35 and 60 used here are fixed and do not follow the caller's running
            // progress value.
            backgroundWorker.ReportProgress(35,
                    new ProgressInformation(CREATING_BOOT_IMAGE_STATUS_STRING, bootImageName, 35));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CBJ02",
                    String.Format("Boot image: {0} {1}", CREATING_BOOT_IMAGE_TITLE_STRING, bootImageName));

            // The existing WIM file info is resolved on the calling thread before the background
            // call starts, and then handed to it.
            FileInfo objFileInfo = sccmObjectInstaller.GetExistingBootWim(bootImagePackageNode);


            // No callback is given, so completion is detected only by polling IsCompleted below.
            IAsyncResult asyncResult = createBootWim.BeginInvoke(sccmObjectInstaller, bootImagePackageNode,
                                                                 objFileInfo, null, null);

            errorMessages = new List<DetailsSection>();
            errorMessage = new DetailsSection();
            errorMessage.SectionTitle = "Creating WinPE boot image for " + bootImage.Architecture;
            errorMessage.SectionContent = String.Empty;
            errorMessages.Add(errorMessage);

            backgroundWorker.ReportProgress(60,
                    new ProgressInformation("Creating WinPE boot image......", String.Empty, 
                                            errorMessages,
                                            60));
           
            string mostRecentMsg;
            // Polls every 10 ms. A message is forwarded only when the installer returns a
            // non-empty one, and errors while reading the log are logged without stopping the
            // loop.
            while (!asyncResult.IsCompleted)
            {
                mostRecentMsg = String.Empty;
                try
                {
                    mostRecentMsg = sccmObjectInstaller.GetMostRecentProgressLogMessageIfChanged();
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ03",
                          String.Format("An exception occured: {0}", e.Message));

                    if (e.InnerException != null)
                    {
                        Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ03",
                          e.InnerException.Message);
                    }
                }

                if (!String.IsNullOrEmpty(mostRecentMsg))
                {
                    
                    errorMessages = new List<DetailsSection>();
                    errorMessage = new DetailsSection();
                    errorMessage.SectionTitle = String.Empty;
                    errorMessage.SectionContent = mostRecentMsg;
                    errorMessages.Add(errorMessage);

                    backgroundWorker.ReportProgress(60,
                        new ProgressInformation(CREATING_BOOT_IMAGE_STATUS_STRING, String.Empty,errorMessages, 60));
                }
                Thread.Sleep(10);
            }

            string stillMostRecentMsg = string.Empty;
            

            try
            {
                // One more read after completion picks up a message written between the last poll
                // and the end of the work.
                stillMostRecentMsg = sccmObjectInstaller.GetMostRecentProgressLogMessageIfChanged();
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ04",
                          String.Format("An exception occured: {0}", e.Message));

                if (e.InnerException!=null)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ04",
                          String.Format("An exception occured: {0}", e.InnerException.Message));
                }
                    
            }

            if (!String.IsNullOrEmpty(stillMostRecentMsg))
            {
                
                errorMessages = new List<DetailsSection>();
                errorMessage = new DetailsSection();
                errorMessage.SectionTitle = String.Empty;
                errorMessage.SectionContent = stillMostRecentMsg;
                errorMessages.Add(errorMessage);

                backgroundWorker.ReportProgress(60,
                    new ProgressInformation(CREATING_BOOT_IMAGE_STATUS_STRING, String.Empty,errorMessages, 60));

            }

            // EndInvoke pairs with BeginInvoke and returns the Message built by CreateBootWim.
            Message result = createBootWim.EndInvoke(asyncResult);

            if (result.IsSuccess)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ05",
                          String.Format("Successfully created WinPE boot image: {0}", bootImageName));

                errorMessages = new List<DetailsSection>();
                errorMessage = new DetailsSection();
                errorMessage.SectionTitle = "WinPE boot image created";
                errorMessage.SectionContent = "WinPE boot image created: " + bootImageName;
                errorMessages.Add(errorMessage);

                backgroundWorker.ReportProgress(60,
                    new ProgressInformation("WinPE boot image created", String.Empty, errorMessages, 60));

                //If user has chosen to add the payload of winPETools.zip add items from winPETools.zip to the WIM after the WIM has been created
                if (winPEZip != null)
                {
                    CabUtils cabUtils = new CabUtils(Connection);
                    string tempDirectory = cabUtils.CreateTempDirectory();
                    bool success = false;
                    // Mounts the WIM at the PkgPath set by CreateBootImagePackageXml into a fresh
                    // temporary folder.
                    success = sccmObjectInstaller.MountWim(bootImage.PkgPath, tempDirectory);
                    if (success)
                    {
                        success = sccmObjectInstaller.CopyFilesToMountedWim(tempDirectory, winPEZip);
                        if (success)
                        {
                            Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ06",
                                      "Successfully extracted contents to WIM");
                            sccmObjectInstaller.UnMountWim(tempDirectory, true);
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ07",
                                "Unsuccessful attempt to extract ZIP tools to wim. Unmount without changes");
                            sccmObjectInstaller.UnMountWim(tempDirectory, false);
                        }
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ08",
                                "Unable to mount WIM to copy ZIP tools");
                    }
                }
            
            }
            else
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-CBJ09",
                          String.Format("Failed to create WIM: {0}", bootImageName));

                errorMessages = new List<DetailsSection>();
                errorMessage = new DetailsSection();
                errorMessage.SectionTitle = "Wim not created.";
                errorMessage.SectionContent = result.Text;
                errorMessages.Add(errorMessage);

                backgroundWorker.ReportProgress(60,
                    new ProgressInformation("Wim not created.", result.Text, errorMessages,60));

                // Throwing here makes CreateBootImage report the failure and skip the refresh and
                // driver injection for this image.
                throw new Exception("Failed to create WIM: " + bootImageName);
            }
        }

        private void _InjectDriversIntoBootImage(SccmObjectInstallerTorritixExtensions sccmObjectInstaller,
                                      XmlDocument bootImagePackageXml, BootImage bootImage, CabInformation cabInformation)
        {
            // Reuses the same package document, so the injection targets the generated name and
            // the DriverCab path from the package XML.
            XmlNode injectChangesNode = CreateInjectChangesNode(bootImagePackageXml,
                                             bootImage, cabInformation);

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-IIB01", "Injecting drivers into boot image");

            sccmObjectInstaller.ProcessBootImageInjection(injectChangesNode);

            
            // This is logged whenever ProcessBootImageInjection returns without throwing.
            Log.Write(LogLevelEnum.INFO, "SUTILS-IIB02", "Successfully injected drivers into boot image");
        }

        /// <summary>
        /// Builds three detail sections: the new image, the source image and the imported drivers.
        /// It runs after RefreshBootImage, so Name and PkgSourcePath describe the new package. Both
        /// image sections print the same OSVersion.
        /// </summary>
        private List<DetailsSection> _CreateWorkSummary(BootImage bootImage, CabInformation cabInformation)
        {
            List<DetailsSection> errorMessages = new List<DetailsSection>();
            DetailsSection errorMessage = new DetailsSection();

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS01",
                          String.Format("Details of the newly created Torritix Client WinPE Boot Image"));

            errorMessage.SectionTitle = "Details of created Torritix Client WinPE Boot Image";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Name:\t\t\t" + bootImage.Name);
            sb.AppendLine("Path:\t\t\t" + bootImage.PkgSourcePath);
            sb.AppendLine("Version:\t\t" + bootImage.OSVersion);
            sb.AppendLine("Driver Version:\t" + cabInformation.Version);


            errorMessage.SectionContent = sb.ToString();
            errorMessages.Add(errorMessage);

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS02",
                          String.Format("Name:{0}", bootImage.Name));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS02",
                          String.Format("Path:{0}", bootImage.PkgSourcePath));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS02",
                          String.Format("Version:{0}", bootImage.OSVersion));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS02",
                          String.Format("Driver version:{0}", cabInformation.Version));

            errorMessage = new DetailsSection();
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS03",
                          String.Format("Details of Source boot image"));

            errorMessage.SectionTitle = "Details of Source boot image:";
            sb = new StringBuilder();
            sb.AppendLine("Name:\t\t\t" + bootImage.SourceName);
            sb.AppendLine("Path:\t\t\t" + bootImage.SourcePkgSourcePath);
            sb.AppendLine("Version:\t\t" + bootImage.OSVersion);

            errorMessage.SectionContent = sb.ToString();
            errorMessages.Add(errorMessage);

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS04",
                          String.Format("Boot image name: {0}", bootImage.SourceName));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS04",
                          String.Format("Boot image path: {0}", bootImage.SourcePkgSourcePath));

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS04",
                          String.Format("Boot image version: {0}", bootImage.OSVersion));

            errorMessage = new DetailsSection();
            errorMessage.SectionTitle = "Drivers imported into Boot Image:";

            Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS05",
                          String.Format("Drivers imported into boot image"));

            sb = new StringBuilder();
            List<string[]> infFiles;
            // Each entry is read as at least four strings: release ID, device description, inf
            // file and version.
            infFiles = cabInformation.GetInfFileInformation(bootImage);
            if (infFiles != null && infFiles.Count > 0)
            {
                // Columns are left-aligned at widths 15, 50, 30 and 40. A description longer than
                // 45 characters is cut to 45 plus "...", giving 48 characters, which fits the
                // 50-wide column.
                sb.Append(String.Format("{0,-15}{1,-50}{2,-30}{3,-40}", "Release ID", "Device Description",
                                        "Inf File", "Version") + Environment.NewLine);
                sb.Append(String.Format("{0,-15}{1,-50}{2,-30}{3,-40}", "----------", "------------------",
                                        "--------", "-------") + Environment.NewLine);

                foreach (string[] fileInformation in infFiles)
                {
                    sb.Append(String.Format("{0,-15}{1,-50}{2,-30}{3,-40}", fileInformation[0],
                                            (fileInformation[1].Length > 45
                                                 ? fileInformation[1].Substring(0, 45) + "..."
                                                 : fileInformation[1]), fileInformation[2],
                                            fileInformation[3]) + Environment.NewLine);

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS06",
                          String.Format("Release ID: {0} ", fileInformation[0]));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS06",
                          String.Format("Device Description: {0} +", fileInformation[1]));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS06",
                          String.Format("INF File: {0} ", fileInformation[2]));

                    Log.Write(LogLevelEnum.DEBUG, "SUTILS-CWS06",
                          String.Format("Version: {0} ", fileInformation[3]));
                }
            }
            else
            {
                sb.Append("No Inf files imported!");

                Log.Write(LogLevelEnum.INFO, "SUTILS-CWS08", "No INF files imported!");
            }
            errorMessage.SectionContent = sb.ToString();
            errorMessages.Add(errorMessage);

            return errorMessages;
        }

        #endregion

        #region Set Image Path

        /// <summary>
        /// Sets the image path to package source path.
        /// </summary>
        /// <param name="sccmObjectInstaller">The SCCM object installer.</param>
        /// <param name="bootImage">The boot image.</param>
        /// <param name="originalImagePath"></param>
        /// <returns></returns>
        ///<exception cref="Exception" />
        private bool _SetImagePathToPkgSourcePath(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, BootImage bootImage,
                                                         ref string originalImagePath)
        {
            // Saves the package's current ImagePath into originalImagePath, then writes
            // PkgSourcePath into ImagePath and commits with Put. If no package is found, the null
            // result throws inside the try, and the method returns false with originalImagePath
            // unchanged.
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-SIP01", "Setting image path to package source path");

            IResultObject resultObject =
                IntegrationKitUtilities.GetPackageByName(
                    sccmObjectInstaller.Connection, bootImage.Name,
                    IntegrationKitUtilities.PackageType.BOOT_IMAGE, bootImage.OSVersion.ToString());

            try
            {
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-SIP02",
                          String.Format("Image Path: {0}", resultObject["ImagePath"].StringValue));
                Log.Write(LogLevelEnum.DEBUG, "SUTILS-SIP02",
                          String.Format("Package Path: {0}", resultObject["PkgSourcePath"].StringValue));

                originalImagePath = resultObject["ImagePath"].StringValue;
                resultObject["ImagePath"].StringValue = resultObject["PkgSourcePath"].StringValue;
                resultObject.Put();

                Log.Write(LogLevelEnum.INFO, "SUTILS-SIP03", "Successfully set image path to package source path");
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-SIP04",
                          String.Format("An exception occured: {0}", e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the image path.
        /// </summary>
        /// <param name="sccmObjectInstaller">The SCCM object installer.</param>
        /// <param name="bootImage">The boot image.</param>
        /// <param name="imagePath">The image path.</param>
        /// <returns></returns>
        private bool _SetImagePath(SccmObjectInstallerTorritixExtensions sccmObjectInstaller, BootImage bootImage,
                                          String imagePath)
        {
            // Writes the given value into the package's ImagePath and commits it. This can write
            // back the value that _SetImagePathToPkgSourcePath saved. A missing package or a
            // failed Put returns false.
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-SIQ01", "Set image path");

            IResultObject resultObject =
                IntegrationKitUtilities.GetPackageByName(
                    sccmObjectInstaller.Connection, bootImage.Name,
                    IntegrationKitUtilities.PackageType.BOOT_IMAGE, bootImage.OSVersion.ToString());

            try
            {
                resultObject["ImagePath"].StringValue = imagePath;
                resultObject.Put();

                Log.Write(LogLevelEnum.INFO, "SUTILS-SIQ02", "Successfully set Image path");
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-SIQ03",
                          String.Format("An exception occured: {0}", e.Message));
                return false;
            }

            return true;
        }

        #endregion

        #region Manage and update package to DP 

        /// <summary>
        /// This method will manage and update the boot image package to DP (s).
        /// </summary>
        /// <param name="PkgID">packageId of the package to be updated to DPs</param>
        ///  <param name="distributionPoints">List of distribution Points (if any were picked by users explicitly through Admin UI)</param>
        ///  <param name="uniquePackageName">name of the package which is being updated</param>
        /// <returns></returns> 
        private bool ManageAndUpdatePackage(BackgroundWorker backgroundWorker, string PkgID, string uniquePackageName, List<string> distributionPoints)
        {
            // Assigns the package to the chosen distribution points and then asks the site to
            // update them. The result counts as success only when no exception occurs and
            // UpdateTheDP returns an object.
            bool isSuccess = true;
            Log.Write(LogLevelEnum.DEBUG, "SUTILS-MUP01",
                          String.Format("Update package ID: {0}", PkgID));

            List<DetailsSection> errorMessages = new List<DetailsSection>();
            DetailsSection errorMessage = new DetailsSection();

            try
            {
                DistributionPoint dpHandler = new DistributionPoint(this.Connection);
                Dictionary<string, bool> listOfAssignedDPs = dpHandler.AssignPackageToDistributionPoints(PkgID, distributionPoints);
                IResultObject updateResult = IntegrationKitUtilities.UpdateTheDP(this.Connection, PkgID, IntegrationKitUtilities.PackageType.BOOT_IMAGE);
                // Numbers follow position in the returned dictionary, including failed entries.
                // For example, {dp1:true, dp2:false, dp3:true} lists "(1)dp1" and "(3)dp3".
                int dpNumber = 1;
                foreach (KeyValuePair<string, bool> eachEntry in listOfAssignedDPs)
                {
                    if (eachEntry.Value)
                    {
                        Log.Write(LogLevelEnum.DEBUG, "SUTILS-MUP02",
                          String.Format("Distribution point: ({0}) {1}", dpNumber.ToString(), eachEntry.Key));
                         // SectionContent starts as null, and C# string concatenation treats null
                         // as empty, so the first entry begins with "\n\t(".
                         errorMessage.SectionContent = errorMessage.SectionContent + "\n\t(" + dpNumber.ToString() + ")" + eachEntry.Key;
                    }
                    dpNumber++;
                }
                if (updateResult == null)
                {
                    Log.Write(LogLevelEnum.INFO, "SUTILS-MUP03",
                      String.Format("Failed to update the distribution point for package: {0}", uniquePackageName));
                    isSuccess = false;
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-MUP04",
                          String.Format("An exception occured: {0}", e.ToString()));
                isSuccess = false;
            }

            if (isSuccess)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-MUP05",
                                       "Successfully distributed package content to distribution point(s)");
                errorMessage.SectionTitle = "Distributed Package Content to below Distribution Point(s) for package: " + uniquePackageName;
                errorMessages.Add(errorMessage);
                // Success is reported at 90 and failure at 100. The failure detail adds a pointer
                // to the product log after the listed distribution points.
                backgroundWorker.ReportProgress(90, new ProgressInformation("Successfully distributed Package Content to Distribution Point(s)", "", errorMessages, 90));
            }
            else
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-MUP06",
                                          "Failed to distributed package content to distribution point(s)");
                errorMessage.SectionTitle = "Update content to Distributed point(s) failed for package: " + uniquePackageName;
                errorMessage.SectionContent += "\n\nError: Updating of content to distribution point(s) failed.\n\tSee see the " 
                                                            + Resources.ProductName + " log file for more information.";
                errorMessages.Add(errorMessage);
                backgroundWorker.ReportProgress(100, new ProgressInformation("Failed to distribute Package Content to Distribution Point(s)", 
                                                                    "See Details for more information", errorMessages, 100));
            }
            return isSuccess;
        }
        #endregion

        #region OS Check
        /// <summary>
        /// Determine whether the driver cab contains WinPE3.x compatible drivers
        /// </summary>
        /// <param name="cabInformation"></param>
        /// <returns></returns>
        public bool ContainsCompatibleWinPEDrivers(CabInformation cabInformation)
        {
            try
            {
                // Each call builds a new installer from Connection and queries the site version
                // three times.
                SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
                bool isConfigMgr2012 = sccmObjectInstaller.IsConfigMgr2012AndAbove();
                bool isConfigMgr2012SP1 = sccmObjectInstaller.IsConfigMgr2012SP1AndAbove();
                bool isConfigMgr2012R2 = sccmObjectInstaller.IsConfigMgr2012R2AndAbove();
                // Clearing isConfigMgr2012 means WinPE 3.x drivers count only when
                // IsConfigMgr2012AndAbove is true and IsConfigMgr2012SP1AndAbove is false. Where
                // the SP1 check is true, a cab with only 3.x drivers is rejected unless one of the
                // other two conditions holds.
                if (isConfigMgr2012SP1)
                {
                    isConfigMgr2012 = false;
                }

                // Each driver family is paired with its own site check, and any one pair being
                // true accepts the cab.
                if ((cabInformation.ContainsWinPE3xDrivers() && isConfigMgr2012)
                            || (cabInformation.ContainsWinPE4xDrivers() && isConfigMgr2012SP1)
                            || (cabInformation.ContainsWinPE5xDrivers() && isConfigMgr2012R2))
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-CCW01",
                          String.Format("An exception occured: {0}", e.Message));

                // Errors from the version checks or the cab queries are logged and then passed on
                // to the caller.
                throw e;
            }
        }

        /// <summary>
        /// Determine whether the driver cab contains Win7 compatible drivers and whether the console is SCCM2012 SP1
        /// </summary>
        /// <param name="containWin7Driver"></param>
        /// <returns></returns>
        public bool IsWin7DriverForSCCM2012SP1(bool containWin7Driver)
        {
            try
            {
                SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
                // The site version is queried even when containWin7Driver is false. The result is
                // true only when both the flag and the SP1 check are true.
                bool isConfigMgr2012SP1 = sccmObjectInstaller.IsConfigMgr2012SP1AndAbove();
                if (containWin7Driver)
                {
                    if (isConfigMgr2012SP1)
                    {
                        return true;
                    }
                }
                return false; 
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-IWD01",
                          String.Format("An exception occured: {0}", e.Message));

                throw e;
            }
        }

        /// <summary>
        /// Determine whether the driver cab contains Win8 compatible drivers and whether the console is SCCM2012 R2
        /// </summary>
        /// <param name="containWin8Driver"></param>
        /// <returns></returns>
        public bool IsWin8DriverForSCCM2012R2(bool containWin8Driver)
        {
            try
            {
                SccmObjectInstallerTorritixExtensions sccmObjectInstaller = new SccmObjectInstallerTorritixExtensions(Connection);
                // Same pattern as IsWin7DriverForSCCM2012SP1: true only when containWin8Driver is
                // set and IsConfigMgr2012R2AndAbove returns true.
                bool isConfigMgr2012R2 = sccmObjectInstaller.IsConfigMgr2012R2AndAbove();
                if (containWin8Driver)
                {
                    if (isConfigMgr2012R2)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.INFO, "SUTILS-IWD02",
                          String.Format("An exception occured: {0}", e.Message));

                throw e;
            }
        }

        #endregion




    }

}
