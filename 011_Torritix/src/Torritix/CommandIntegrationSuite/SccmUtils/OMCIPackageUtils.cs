/*
 * Turns an installer archive into a Configuration Manager software package with a launcher
 * program, and can send that package's content to distribution points. PopulateInformation reads
 * package.xml from the archive and sets the package name, version and command line. Work then
 * relies on those values as it copies the archive to the site share, optionally deletes the old
 * package, creates the new one, adds a program and assigns distribution points, reporting progress
 * through a BackgroundWorker. Each step fills an XML template by plain string replacement, writes
 * it to a temporary .xml file and hands that path to ProcessSoftwarePackage, which runs it against
 * the shared Connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Diagnostics;
using System.Xml;
using Torritix.CommonFramework.Logging;
using Torritix.CommonFramework;
using Ionic.Zip;
using System.Runtime.InteropServices;
using Microsoft.ConfigurationManagement.AdminConsole;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Every template keeps its %NAME% placeholders until one of the methods below replaces them.
    /// The filled text is written to a fresh temporary .xml file, and only the path to that file is
    /// passed on.
    /// </summary>
    public class OMCIPackageUtils
    {
        /// <summary>
        /// A constant Torritix client folder path for OMCI Software Distribution package
        /// </summary>
        private const string OSDSoftwarePackageFolderPath = "OSD" + "\\" + "lib" + "\\" + "Packages" + "\\" + "Deployment"
                                                            + "\\" + "Torritix" + "\\" + "Client";

        /// <summary>
        /// A constant XML template for OMCi package
        /// </summary>
        const string _OMCICreatePackageTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                <InstallConfiguration xmlns:xs=""http://www.w3.org/2001/XMLSchema"" SchemaVersion=""1.0"" Created=""2007-10-23T12:00:00.000Z"">
                  <InstallActions>
                    <Folders>     
                      <Folder Action=""Create"" ID=""TORRITIX_CLIENT_FOLDER"">
                        <Name>Torritix Client Packages</Name>
                        <ObjectType>Package</ObjectType>
                      </Folder>
                    </Folders>
                   
                    <Packages>
                      <SWDPackage Action=""Create"" ID=""OMCI_PACKAGE"">
                        <Name>%OMCIPACAKGENAME%</Name>
                        <Description>Torritix Open Manage Client Instrumentation provides system management for Torritix Client Systems </Description>
                        <Version>%VERSION%</Version>
                        <Manufacturer>Torritix</Manufacturer>
                        <PackageType>PACKAGE</PackageType>
                        <PkgSourcePath IsRelative=""true"" RelativeTo=""SiteUncShare"">%SOURCEPATH%</PkgSourcePath>
                        <Folder Action=""Create"" FolderName=""TORRITIX_CLIENT_FOLDER"" />
                      </SWDPackage>
                    </Packages>
                  </InstallActions>
                </InstallConfiguration>";

        /// <summary>
        /// A constant XML template for OMCi deletion package
        /// </summary>
        const string _OMCIDeletePackageTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
            <InstallConfiguration xmlns:xs=""http://www.w3.org/2001/XMLSchema"" SchemaVersion=""1.0"" Deleted=""2007-10-23T12:00:00.000Z"">
              <StatusText>Removing Torritix Open Manage Client Instrumentation package</StatusText>
              <InstallActions>
                <Packages>
                  <SWDPackage Action=""Delete"" ID=""OMCI_PACKAGE"">
                    <Name>%OMCIPACAKGENAME%</Name>
                    <Description>Torritix Open Manage Client Instrumentation provides system management for Torritix Client Systems</Description>
                    <Version>%VERSION%</Version>
                    <Manufacturer>Torritix</Manufacturer>
                    <PackageType>PACKAGE</PackageType>
                    <PkgSourcePath IsRelative=""true"" RelativeTo=""SiteUncShare"">%SOURCEPATH%</PkgSourcePath>
                  </SWDPackage>
                </Packages>
              </InstallActions>
             </InstallConfiguration>";

        /// <summary>
        /// A constant XML Template for adding a program for every package
        /// </summary>
        const string _ProgramTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
            <InstallConfiguration xmlns:xs=""http://www.w3.org/2001/XMLSchema"" SchemaVersion=""1.0"" Deleted=""2007-10-23T12:00:00.000Z"">
              <StatusText>Adding programs to packages</StatusText>
              <InstallActions>
                <Programs>
                            <Program>
                                <ProgramName>%PROGRAMNAME%</ProgramName>
                                <CommandLine>%COMMAND%</CommandLine>
                                <PackageID>%EXISTINGPACKAGEID%</PackageID>
                                <Description>%DESCRIPTION%</Description>
                                <WorkingDirectory>%WORKINGDIRECTORY%</WorkingDirectory>
                            </Program>
                </Programs>
            </InstallActions>
         </InstallConfiguration>";

        /// <summary>
        /// SccmObjectInstaller is an entry class of Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
        /// namespace, An Object that allows you to create/update/delete SCCM objects and related actions.
        /// </summary>
        SccmObjectInstaller sccmInstaller;
        /// <summary>
        /// Every WMI query and installer run here goes through this connection, so it must stay
        /// connected for the lifetime of the object.
        /// </summary>
        public WqlConnectionManager Connection;

        /// <summary>
        /// The parameter is cast directly to WqlConnectionManager, so passing any other
        /// ConnectionManagerBase throws InvalidCastException here.
        /// </summary>
        public OMCIPackageUtils(ConnectionManagerBase Connection)
        {
            this.Connection = (WqlConnectionManager)Connection;
            sccmInstaller = new SccmObjectInstaller();
        }

        /// <summary>
        /// Check if the selected DUP is a valid OMCI DUP
        /// </summary>
        /// <param name="objOMCISoftwarePackage">Object of SoftwarePackage Class </param>
        /// <returns>Boolean result indicating whether the passed DUP at the package level is a valid DUP or not </returns>
        public bool isInvalidOMCIDUP(SoftwarePackage objOMCISoftwarePackage)
        {
            // Any failure while opening or checking the archive is caught. The method then returns
            // true, which treats an unreadable file as an invalid DUP.
            try
            {
                // The DUP helper is built from the executable's path, so pathToExe must point to a
                // readable file.
                DUP dup = new DUP(objOMCISoftwarePackage.pathToExe);
                // The result is negated: true means the DUP check failed.
                return !dup.IsValidOMCIDup();
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, "SUTILS-IIO01", string.Format("An exception occurred: {0}", ex.Message));
            }
            // This is reached only after an exception has been logged.
            return true;
        }

        /// <summary>
        /// Populate OMCI Software package information
        /// </summary>
        /// <param name="objOMCISoftwarePackage">Torritix Command | Monitor Package Object</param>
        public void PopulateInformation(SoftwarePackage objOMCISoftwarePackage)
        {
            Log.Write(LogLevelEnum.Information, "SUTILS-PIF01", "Retrieve Torritix Command | Monitor package information");

            //Retrieving package XML directly from the DUP archive
            string tempPath = Path.GetTempPath();
            // Only an archive entry with exactly this name is extracted, and it is loaded from the
            // same name inside the temp folder.
            string myPackageXML = "package.xml";

            // Both placeholders are filled in below. For osArch values x86 and x64 and a
            // torritixVersion of 8.1, the steps run "OMCI_x86%ARCHITECTURE%..." then
            // "OMCI_x86_x64%ARCHITECTURE%..." then "OMCI_x86_x64_8.1". With no osArch values the
            // name becomes "OMCI_" plus the version.
            string packageName = "OMCI%ARCHITECTURE%%DELLVERSION%";
            // This stays empty unless the archive declares a vendorVersion, and it is parsed into
            // a Version after the try block.
            string version = "";
            // The executable is opened as a zip archive, so a file that is not a zip ends up in
            // the catch block below.
            string dupFilePath = objOMCISoftwarePackage.pathToExe;

            try
            {
                // The using block releases the archive before the extracted XML is loaded.
                using (ZipFile zip = ZipFile.Read(dupFilePath))
                {
                    // Only the entry selected by name is written to the temp folder, and any
                    // earlier copy there is overwritten silently.
                    zip.ExtractSelectedEntries("name = " + myPackageXML, null, tempPath, ExtractExistingFileAction.OverwriteSilently);
                }

                // With XmlResolver set to null, Load does not fetch any external DTDs or entities
                // that the extracted file refers to.
                XmlDocument PackageXMLDoc = new XmlDocument() { XmlResolver = null };

                string FileName = Path.Combine(tempPath, myPackageXML);
                PackageXMLDoc.Load(FileName);
                // The //OperatingSystem query matches these elements at any depth in the document.
                XmlNodeList operatingSystems = PackageXMLDoc.SelectNodes("//OperatingSystem");
                // The array has one slot per element, and a slot stays null when its element has
                // no osArch attribute.
                string[] osArchArray = new string[operatingSystems.Count];
                int i = 0;
                foreach (XmlNode childNode in operatingSystems)
                {
                    if (childNode.Attributes["osArch"] != null)
                        osArchArray[i++] = childNode.Attributes["osArch"].Value;
                }
                // The HashSet removes duplicate values. For example, x64, x64 and one missing
                // attribute become two entries: x64 and null.
                var uniqueOSArchValues = new HashSet<string>(osArchArray);
                osArchArray = new string[uniqueOSArchValues.Count];
                uniqueOSArchValues.CopyTo(osArchArray);
                // The architectures are added to the name in the order the set enumerates them.
                for (i = 0; i < osArchArray.Length; ++i)
                {
                    // Null and empty entries are skipped so they do not add a stray underscore.
                    if (osArchArray[i] != null && osArchArray[i] != "")
                    {
                        // The placeholder is put back after each architecture, so the next
                        // architecture is added after it.
                        packageName = packageName.Replace("%ARCHITECTURE%", "_" + osArchArray[i] + "%ARCHITECTURE%");
                    }
                }

                // The last placeholder becomes the underscore that separates the architectures
                // from the version.
                packageName = packageName.Replace("%ARCHITECTURE%", "_");
                
                string torritixVersion = "";
                // If the SoftwareComponent node or its attribute is missing, torritixVersion stays
                // empty and the name ends with "_".
                if (PackageXMLDoc.SelectSingleNode("//SoftwareComponent") != null && PackageXMLDoc.SelectSingleNode("//SoftwareComponent").Attributes["torritixVersion"] != null)
                {
                    // The same node is looked up again for each attribute, so torritixVersion and
                    // vendorVersion come from the first SoftwareComponent in the document.
                    torritixVersion = PackageXMLDoc.SelectSingleNode("//SoftwareComponent").Attributes["torritixVersion"].Value;
                }
                
                // When vendorVersion is missing, version stays empty.
                if (PackageXMLDoc.SelectSingleNode("//SoftwareComponent") != null && PackageXMLDoc.SelectSingleNode("//SoftwareComponent").Attributes["vendorVersion"] != null)
                {
                    version = PackageXMLDoc.SelectSingleNode("//SoftwareComponent").Attributes["vendorVersion"].Value;
                }

                // This fills the version placeholder; the example in the comment above shows the
                // resulting name.
                packageName = packageName.Replace("%DELLVERSION%", torritixVersion);
                // The extracted package.xml is removed from the temp folder once both values have
                // been read.
                File.Delete(FileName);
            }
            catch (Exception ex)
            {
                // If anything fails while reading or parsing, the method returns early and the
                // package object keeps whatever values it had before.
                Log.Write(LogLevelEnum.Error, "SUTILS-PIF04", string.Format("An exception occurred: {0}", ex.Message));
                return;
            }
            // The display name and the unique name get the same generated value; GetOMCIPacakges
            // also sets them to the same value.
            objOMCISoftwarePackage.PackageName = (objOMCISoftwarePackage.UniquePackageName = packageName);
            // This runs outside the try block, so a version string that Version cannot parse
            // throws to the caller instead of being logged.
            objOMCISoftwarePackage.VersionInfo = new Version(version);
            // Only the file name is used because Work copies the executable under that name into
            // the package folder. The /s switch is appended to it.
            objOMCISoftwarePackage.CommandLineToLaunch = Path.GetFileName(objOMCISoftwarePackage.pathToExe) + " /s";
            
            Log.Write(LogLevelEnum.Information, "SUTILS-PIF02", string.Format("Torritix Command | Monitor package name: {0}", objOMCISoftwarePackage.PackageName));
            Log.Write(LogLevelEnum.Information, "SUTILS-PIF02", string.Format("Torritix Command | Monitor package version info: {0}", objOMCISoftwarePackage.VersionInfo));
            // This line logs the full executable path, not the command line that was just built.
            Log.Write(LogLevelEnum.Information, "SUTILS-PIF02", string.Format("Torritix Command | Monitor command line to launch: {0}", objOMCISoftwarePackage.pathToExe));
            Log.Write(LogLevelEnum.Error, "SUTILS-PIF03", "Successfully retrieved Torritix Command | Monitor package information");
        }

        /// <summary>
        /// Function to get the OMCI packages in the console
        /// </summary>
        /// <returns>OMCI packages in the console</returns>
        public List<SoftwarePackage> GetOMCIPacakges()
        {
            // The result is built fresh on every call; it is not cached.
            Log.Write(LogLevelEnum.Information, "SUTILS-GOP01", "Retrieve Torritix Command | Monitor packages");

            List<SoftwarePackage> omciSoftwarePackages = new List<SoftwarePackage>();
            // All software packages on the site are fetched; the OMCI filter is applied on the
            // client side below.
            List<IResultObject> packages = IntegrationKitUtilities.GetAllPackagesByType(Connection, IntegrationKitUtilities.PackageType.Software);

            foreach (IResultObject pkg in packages)
            {
                // The match is a case-insensitive substring test, so any package whose name
                // contains OMCI anywhere is included.
                if (pkg["Name"].StringValue.ToUpper().Contains("OMCI"))
                {
                    // The site's Version and PkgSourcePath property strings are passed to the
                    // SoftwarePackage constructor.
                    SoftwarePackage plugin = new SoftwarePackage(pkg["Version"].StringValue, pkg["PkgSourcePath"].StringValue);
                    // Existing packages get the same name for display and for uniqueness, as in
                    // PopulateInformation.
                    plugin.PackageName = plugin.UniquePackageName = pkg["Name"].StringValue;
                    Log.Write(LogLevelEnum.Information, "SUTILS-GOP02", string.Format("Torritix Command | Monitor package name: {0}", plugin.PackageName));
                    omciSoftwarePackages.Add(plugin);
                }
            }
            Log.Write(LogLevelEnum.Error, "SUTILS-GOP03", string.Format("Successfully retrieved Torritix Command | Monitor packages: {0}", omciSoftwarePackages.Count));
            return omciSoftwarePackages;
        }

        /// <summary>
        /// Checks to see if a package is already present or not based on the package name
        /// </summary>
        /// <param name="PackageName">Name of the package</param>
        /// <param name="objOMCISoftwarePackageList">List of the Torritix Command | Monitor package</param>
        /// <returns>True or False depending on whether the package exists already or not</returns>
        public bool IsPackagePresent(string PackageName, List<SoftwarePackage> objOMCISoftwarePackageList)
        {
            // The comparison is exact and case-sensitive on PackageName, and the search stops at
            // the first match. An empty list returns false.
            return (objOMCISoftwarePackageList.Find(delegate(SoftwarePackage foundPackage) { return foundPackage.PackageName == PackageName; }) != null);
        }

        /// <summary>
        /// Function to process software package XML
        /// </summary>
        /// <param name="objOMCISoftwarePackage">Torritix Command | Monitor Package object</param>
        /// <param name="create">Boolean value to indicate whether to delete or update the Torritix Command | Monitor package</param>
        /// <returns>Name of the package to be installed</returns>
        public string ProcessSoftwarePackageXML(SoftwarePackage objOMCISoftwarePackage, bool create)
        {
            Log.Write(LogLevelEnum.Information, "SUTILS-PSX01", "Process software package xml");

            String xmlTemplate = "";
            // The create and delete templates share the same three placeholders, so one set of
            // replacements below works for both.
            if (create)
                xmlTemplate = _OMCICreatePackageTemplate;
            else
                xmlTemplate = _OMCIDeletePackageTemplate;

            // Values are inserted as they stand, so they must already be valid XML text.
            // VersionInfo must be set, which PopulateInformation does.
            xmlTemplate = xmlTemplate.Replace("%OMCIPACAKGENAME%", objOMCISoftwarePackage.PackageName)
            .Replace("%VERSION%", objOMCISoftwarePackage.VersionInfo.ToString())
            .Replace("%SOURCEPATH%", objOMCISoftwarePackage.PkgSourcePath);
            // GetTempFileName creates an empty, uniquely named .tmp file, which is then renamed so
            // the installer receives an .xml path.
            FileInfo file = new FileInfo(Path.GetTempFileName());
            file.MoveTo(file.FullName.Replace(".tmp", ".xml"));
            // The file is empty after the rename, so appending writes exactly the filled template.
            File.AppendAllText(file.FullName, xmlTemplate);

            Log.Write(LogLevelEnum.Error, "SUTILS-PSX02", string.Format("Successfully processed package xml: {0}", file.FullName));
            
            // The temp file is not deleted here; its path is passed straight to
            // ProcessSoftwarePackage.
            return file.FullName;
        }

        /// <summary>
        /// Main function that would do the actual creation, update or deletion of the package
        /// </summary>
        /// <param name="FileName">XML template file path that should be used for creation,update or deletion</param>
        /// <returns>True or False depending on whether the installation was successful or not</returns>
        public bool ProcessSoftwarePackage(string FileName)
        {
            bool status = true;
            int iReturnValue = 0;
            string strStatusMessage;
            // A new installer extension is created for each call and bound to the shared
            // connection; its LogDir is passed to the install below.
            SccmObjectInstallerTorritixExtensions torritixExtensions = new SccmObjectInstallerTorritixExtensions(this.Connection);

            Log.Write(LogLevelEnum.Information, "SUTILS-PSW01", string.Format("Installing components from XML file: {0}", FileName));
            //Installs components from the xml file
            if ((iReturnValue = torritixExtensions.InstallComponentsFromXmlFile(FileName, torritixExtensions.LogDir, out strStatusMessage)) != 0)
            {
                Log.Write(LogLevelEnum.Information, "SUTILS-PSW02", string.Format("Failed to install components from XML file: {0}", iReturnValue));
                status = false;
            }
            // This summary is logged on both outcomes, with status showing which one happened.
            Log.Write(LogLevelEnum.Error, "SUTILS-PSW03", string.Format("Successfully installed components with a return value: {0}", status));

            //return the boolean status
            return status;
        }

        /// <summary>
        /// Funciton to delete Software Package XML
        /// </summary>
        /// <param name="SoftwarePackage">SoftwarePackage Object</param>
        /// <returns>String which has the temp path to the deletion XML</returns>
        public string DeleteSoftwarePackageXML(SoftwarePackage SoftwarePackage)
        {
            //Replace with the new values
            string xmlTemplate = _OMCIDeletePackageTemplate;
            // The replacements match the delete branch of ProcessSoftwarePackageXML, but this
            // method writes no log entries.
            xmlTemplate = xmlTemplate.Replace("%OMCIPACAKGENAME%", SoftwarePackage.PackageName)
            .Replace("%VERSION%", SoftwarePackage.VersionInfo.ToString())
            .Replace("%SOURCEPATH%", SoftwarePackage.PkgSourcePath);
            // The temp file is created with the same rename-and-append steps as in
            // ProcessSoftwarePackageXML.
            FileInfo file = new FileInfo(Path.GetTempFileName());
            file.MoveTo(file.FullName.Replace(".tmp", ".xml"));
            File.AppendAllText(file.FullName, xmlTemplate);
            //return temp xml file path
            return file.FullName;
        }

        /// <summary>
        /// Function to process software package XML
        /// </summary>
        /// <param name="objOMCISoftwarePackage">Torritix Command | Monitor Package object</param>
        /// <returns>True or False depending on whether the processing was successful or not</returns>
        public bool ProcessProgramForPackage(SoftwarePackage objOMCISoftwarePackage)
        {
            bool status = true;
            // This log entry runs before the null check, so a null package is logged with an empty
            // placeholder.
            Log.Write(LogLevelEnum.Information, "SUTILS-PPP01", string.Format("Process Torritix Command | Monitor package: {0}", objOMCISoftwarePackage));

            // A null package returns false without touching the site.
            if (objOMCISoftwarePackage == null)
            {
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP02", "Torritix Command | Monitor software package object passed in is null");
                return false;
            }

            try
            {
                String xmlTemplate = _ProgramTemplate;
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP03", string.Format("Command line to launch: {0}", objOMCISoftwarePackage.CommandLineToLaunch));
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP03", string.Format("Path to Exe: {0} ", objOMCISoftwarePackage.pathToExe));
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP03", string.Format("Package source path: {0}", objOMCISoftwarePackage.PkgSourcePath));
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP03", string.Format("Package name: {0}", objOMCISoftwarePackage.PackageName));
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP03", string.Format("Package version info: {0}", objOMCISoftwarePackage.VersionInfo.ToString()));
                // The package is looked up by name, type and version string. It must already
                // exist, so this has to run after the package is created.
                IResultObject Package = IntegrationKitUtilities.GetPackageByName(Connection, objOMCISoftwarePackage.PackageName, IntegrationKitUtilities.PackageType.Software, objOMCISoftwarePackage.VersionInfo.ToString());

                // A missing package ends the method with false, and the program template is never
                // written.
                if (Package == null)
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-PPP04", "Unable to get the package name");
                    return false;
                }

                if (Array.FindAll(Package.PropertyNames, s => s.Equals("PackageID")) == null)
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-PPP05", "Unable to find Package ID");
                    return false;
                }

                // The program is linked to the package through the package ID the site assigned,
                // not through its name.
                string ExistingPackageID = Package["PackageID"].StringValue;
                Log.Write(LogLevelEnum.Information, "SUTILS-PPP06", string.Format("Package ID: {0}", ExistingPackageID));
                // The program name and description are fixed, and the working directory is empty.
                // The command line is the one set by PopulateInformation.
                xmlTemplate = xmlTemplate.Replace("%EXISTINGPACKAGEID%", ExistingPackageID).Replace("%PROGRAMNAME%", "Torritix Command | Monitor Launcher").Replace("%COMMAND%", objOMCISoftwarePackage.CommandLineToLaunch)
                .Replace("%DESCRIPTION%", "Torritix Command | Monitor program launcher").Replace("%WORKINGDIRECTORY%", string.Empty);

                Log.Write(LogLevelEnum.Information, "SUTILS-PPP07", "Creating temp XML file");
                // The temp file is built the same way as the package XML files.
                FileInfo file = new FileInfo(Path.GetTempFileName());
                file.MoveTo(file.FullName.Replace(".tmp", ".xml"));
                File.AppendAllText(file.FullName, xmlTemplate);
                Log.Write(LogLevelEnum.Error, "SUTILS-PPP08", string.Format("Successfully created temp XML file: {0}", file.FullName));
                // Whether the program was added depends only on the installer's return code.
                status = ProcessSoftwarePackage(file.FullName);
            }
            catch (Exception ex)
            {
                // Any failure during lookup or file writing is logged and turned into false.
                Log.Write(LogLevelEnum.Error, "SUTILS-PPP09", string.Format("An exception occurred: {0}", ex.Message));
                status = false;
            }
            Log.Write(LogLevelEnum.Error, "SUTILS-PPP10", string.Format("Successfully processed with a return value of: {0}", status));
            return status;
        }

        /// <summary>
        /// Main function that does all the installation work that is spawned in the form of multiple threads
        /// </summary>
        /// <param name="objOMCISoftwarePackage">Torritix Command | Monitor Package Object</param>
        /// <param name="toDelete">Boolean value to indicate whether to delete or update the Torritix Command | Monitor package</param>
        /// <param name="distributionPoints">List of distribution points associated with the package</param>
        /// <param name="backgroundWorker">Needed to communicate to the calling thread</param>
        public void Work(SoftwarePackage objOMCISoftwarePackage, bool toDelete, List<string> distributionPoints, BackgroundWorker backgroundWorker)
        {
            // Every exception in this block ends in the catch below, which reports 100 percent
            // with failure details. Failures therefore reach the caller only through progress
            // reports.
            try
            {
                //Get the server name or the FQDN of the server
                string path2DefaultShare = string.Empty;
                // The server name and site code come from the connection's named values and
                // together form the site share path.
                string strServerName = this.Connection.NamedValueDictionary["ServerName"] as string;
                string strSiteCode = this.Connection.NamedValueDictionary["ConnectedSiteCode"] as string;

                Log.Write(LogLevelEnum.Information, "SUTILS-WOR01", string.Format("Server name: {0}", strServerName));
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR01", string.Format("Site code: {0}", strSiteCode));

                // Without both values no share path can be built, so the run is aborted through
                // the catch below.
                if (string.IsNullOrEmpty(strServerName) || (string.IsNullOrEmpty(strSiteCode)))
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR02", "Either server name or site code is empty");
                    throw new Exception("Error in creating the path to the default share");
                }

                //This is the path for the Show Properties only
                path2DefaultShare = string.Format(@"\\{0}\SMS_{1}", strServerName, strSiteCode);

                // For server S and site code P, the share built above is \\S\SMS_P.
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR03", string.Format("Default share: {0}", path2DefaultShare));

                // The numbers passed to ReportProgress are percentages, and they rise in order
                // through the steps of the run.
                backgroundWorker.ReportProgress(20, new ProgressInformation("Copying Contents to Package Directory", "", 20));
                // The package folder is the share, then the fixed client folder, then PackageName.
                // PackageName must already be set by PopulateInformation.
                string path2PackageDirectory = Path.Combine(path2DefaultShare, OSDSoftwarePackageFolderPath);

                path2PackageDirectory = Path.Combine(path2PackageDirectory, objOMCISoftwarePackage.PackageName);
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR04", string.Format("Torritix Command | Monitor package Directory: {0}", path2PackageDirectory));

                // The old folder is removed with all its contents so the copy below starts from an
                // empty folder.
                if (Directory.Exists(path2PackageDirectory))
                {
                    Log.Write(LogLevelEnum.Information, "SUTILS-WOR05", "Deleting previously existing package directory");
                    Directory.Delete(path2PackageDirectory, true);
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR06", "Successfully deleted package directory");
                }

                Log.Write(LogLevelEnum.Information, "SUTILS-WOR07", string.Format("Create package directory: {0}", path2PackageDirectory));
                // A failure to create the folder is only logged here; the copy below then throws
                // and the outer catch ends the run.
                try
                {
                    Directory.CreateDirectory(path2PackageDirectory);
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR08", "Successfully created package directory");
                }
                catch (Exception ex)
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR09", string.Format("An exception occurred: {0}", ex.Message));
                }

                string sourceFile = objOMCISoftwarePackage.pathToExe;
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR10", "Copy Torritix Command | Monitor DUP file to Package directory");
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR11", string.Format("Source: {0}", sourceFile));
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR12", string.Format("Destination: {0}", Path.Combine(path2PackageDirectory, Path.GetFileName(sourceFile))));
                // This File.Copy overload does not overwrite, which is why the folder is cleared
                // first.
                File.Copy(sourceFile, Path.Combine(path2PackageDirectory, Path.GetFileName(sourceFile)));
                Log.Write(LogLevelEnum.Error, "SUTILS-WOR13", "Successfully copied");

                // The stored path leaves out the share because the templates mark PkgSourcePath as
                // relative to the site share. It must be set before the XML is built, since it
                // fills %SOURCEPATH%.
                objOMCISoftwarePackage.PkgSourcePath = Path.Combine(OSDSoftwarePackageFolderPath, objOMCISoftwarePackage.PackageName);
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR14", string.Format("Set package source path to the final source path: {0}", objOMCISoftwarePackage.PkgSourcePath));

                // The delete uses the same name, version and source path as the new package, so it
                // removes the package with those values.
                if (toDelete)
                {
                    Log.Write(LogLevelEnum.Information, "SUTILS-WOR15", "Deleting existing package");
                    backgroundWorker.ReportProgress(35, new ProgressInformation("Deleting old Package", "", 35));

                    // The delete XML is written to a temp file first, and that path is then passed
                    // to the installer.
                    if (!ProcessSoftwarePackage(ProcessSoftwarePackageXML(objOMCISoftwarePackage, false)))
                    {
                        Log.Write(LogLevelEnum.Error, "SUTILS-WOR16", "Failed to delete existing package");
                        throw new Exception("Error in deleting the old package");
                    }
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR17", "Successfully deleted the existing package");
                    backgroundWorker.ReportProgress(50, new ProgressInformation("Successfully Deleted the old package", "", 50));
                }

                Log.Write(LogLevelEnum.Information, "SUTILS-WOR18", "Creating new package");
                backgroundWorker.ReportProgress(65, new ProgressInformation("Creating the  New Package", "", 65));

                // The new package is created on every run, whether or not an old one was deleted
                // first.
                if (!ProcessSoftwarePackage(ProcessSoftwarePackageXML(objOMCISoftwarePackage, true)))
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR19", "Failed to create the new package");
                    throw new Exception("Error in creating the New Package");
                }
                Log.Write(LogLevelEnum.Error, "SUTILS-WOR20", "Successfully created the new Package");
                backgroundWorker.ReportProgress(65, new ProgressInformation("Created the New Package", "", 70));

                Log.Write(LogLevelEnum.Information, "SUTILS-WOR21", "Creating an associated program for the Torritix Command | Monitor Package");
                backgroundWorker.ReportProgress(65, new ProgressInformation("Creating an associated program for the Torritix Command | Monitor package", "", 75));

                // The program has to be added after the package is created, because
                // ProcessProgramForPackage looks up the new package's ID.
                if (!ProcessProgramForPackage(objOMCISoftwarePackage))
                {
                    throw new Exception("Error in creating the program for the package");
                }
                Log.Write(LogLevelEnum.Error, "SUTILS-WOR22", "Successfully created an associated program for the Torritix Command | Monitor package");
                backgroundWorker.ReportProgress(75, new ProgressInformation("Created the program for the package", "", 75));

                // This details list is used only for the 85 percent report; distribution results
                // are reported in their own sections.
                List<DetailsSection> detailsSections = new List<DetailsSection>();
                DetailsSection section = new DetailsSection();
                section.SectionTitle = "Created Torritix Command | Monitor Package: " + objOMCISoftwarePackage.UniquePackageName;
                section.SectionContent = "\n\n\nPackage Source :   " + objOMCISoftwarePackage.PkgSourcePath + "\n\tVersion :    " + objOMCISoftwarePackage.VersionInfo.ToString();
                detailsSections.Add(section);

                backgroundWorker.ReportProgress(85, new ProgressInformation("Successfully created the Torritix Command | Monitor Package in Configuration Manager", "", detailsSections, 85));
                // distributionPoints must not be null; if it is, reading Count throws here and the
                // outer catch handles it.
                Log.Write(LogLevelEnum.Information, "SUTILS-WOR23", "Distribute package content to Distribution points (if any selected); selected count = " + distributionPoints.Count);

                // With no distribution points selected, success stays true and the final success
                // report is sent.
                bool success = true;

                if (distributionPoints.Count > 0)
                {
                    backgroundWorker.ReportProgress(90, new ProgressInformation("Distributing Package Content to Distribution Point(s)", "", 90));

                    // The package is looked up again to get its ID. If it cannot be found, reading
                    // PropertyNames throws and the outer catch handles it.
                    IResultObject Package = IntegrationKitUtilities.GetPackageByName(Connection, objOMCISoftwarePackage.PackageName, IntegrationKitUtilities.PackageType.Software, objOMCISoftwarePackage.VersionInfo.ToString());
                    
                    if (Array.FindAll(Package.PropertyNames, s => s.Equals("PackageID")) == null)
                    {
                        Log.Write(LogLevelEnum.Error, "SUTILS-WOR24", "Error in retrieving package ID");

                        section = new DetailsSection();
                        section.SectionTitle = "Update content to Distributed point(s) failed: " + objOMCISoftwarePackage.PackageName;
                        section.SectionContent = "\nError: Unable to retrieve package ID. (See log file for more information.)\n";
                        detailsSections.Add(section);
                        backgroundWorker.ReportProgress(100, new ProgressInformation("Update content to Distributed point(s) failed",
                            "See Details for more information", "", 100));
                        success = false;
                    }
                    else
                    {
                        // The ID assigned by the site is what the distribution point assignment
                        // needs.
                        string PkgID = Package["PackageID"].StringValue;
                        success = ManageAndUpdatePackage(backgroundWorker, PkgID, objOMCISoftwarePackage.UniquePackageName, distributionPoints);
                    }
                }
                // On failure, a 100 percent report with details has already been sent, so only the
                // success path reports here.
                if (success)
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-WOR25", "Torritix Command | Monitor Package successfully created in Config Manager");
                    backgroundWorker.ReportProgress(100, new ProgressInformation("Torritix Command | Monitor Package successfully created in Configuration Manager.", "See Details for more information", "", 100));
                }
            }
            catch (Exception ex)
            {
                // Failures from any step end up here, including the delete, create and program
                // steps.
                Log.Write(LogLevelEnum.Error, "SUTILS-WOR26", string.Format("An exception occurred: {0}", ex.Message));
                List<DetailsSection> detailsSections = new List<DetailsSection>();
                DetailsSection section = new DetailsSection();
                section.SectionTitle = "Torritix Command | Monitor Package Creation Failed: " + objOMCISoftwarePackage.UniquePackageName;
                // The section contains the full exception text. It reads PkgSourcePath and
                // VersionInfo, which hold their values as of the failure.
                section.SectionContent = "\nPackage Source :   " + objOMCISoftwarePackage.PkgSourcePath + "\n\tVersion :    " + objOMCISoftwarePackage.VersionInfo.ToString() +
                    "\n\nError: Torritix Command | Monitor package creation failed. The following exception occurred.\n       (Also see the " +
                    Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.ProductName + " log file for more information.)\n\n\t" + ex.ToString() +
                    "\n";
                detailsSections.Add(section);
                // This last report is sent with the details attached so the caller can show what
                // failed.
                backgroundWorker.ReportProgress(100, new ProgressInformation("Exception occurred", "See Details for more information", detailsSections, 100));
            }
        }

        /// <summary>
        ///  Manage and update the DPs
        /// </summary>
        /// <param name="pkgID">Package ID of the package</param>
        /// <param name="uniquePackageName">Name of the package</param>
        /// <param name="distributionPoints">List of distribution points to be associated with</param>
        /// <returns>TRUE if successful in creating the package in Configuration Manager</returns>
        private bool ManageAndUpdatePackage(BackgroundWorker backgroundWorker, string PkgID, string uniquePackageName, List<string> distributionPoints)
        {
            // Status starts as true and is set to false only by a failed refresh or an exception.
            bool status = true;
            Log.Write(LogLevelEnum.Information, "SUTILS-MUP01", string.Format("Update package contents to the distribution point(s) for package ID: {0}", PkgID));

            // One section is filled with the list of distribution points and then gets either the
            // success or the failure title.
            List<DetailsSection> detailsSections = new List<DetailsSection>();
            DetailsSection section = new DetailsSection();
            try
            {
                //Send it to the DP
                DistributionPoint distributionPoint = new DistributionPoint(this.Connection);
                // The returned dictionary maps each distribution point to whether the package was
                // assigned to it.
                Dictionary<string, bool> dicDistributionPoints = distributionPoint.AssignPackageToDistributionPoints(PkgID, distributionPoints);

                //Also Try to refresh the DP now after assigning
                IResultObject result = IntegrationKitUtilities.UpdateTheDP(Connection, PkgID, IntegrationKitUtilities.PackageType.Software);

                //display the list of DPs you are copying to
                int iCount = 1;
                // iCount increases for every entry, including failed ones, so the list shows each
                // point's position in the dictionary. Entries A true, B false and C true are
                // listed as (1)A and (3)C.
                foreach (KeyValuePair<string, bool> dp in dicDistributionPoints)
                {
                    if (dp.Value)
                    {
                        Log.Write(LogLevelEnum.Information, "SUTILS-MUP02", string.Format("Distribution point: {0}, {1}", dp.Key, dp.Value));
                        section.SectionContent += "\n\t(" + iCount.ToString() + ")" + dp.Key;
                    }
                    iCount++;
                }

                // A null result from the refresh marks the whole distribution as failed, even if
                // some assignments succeeded.
                if (result == null)
                {
                    Log.Write(LogLevelEnum.Error, "SUTILS-MUP03", string.Format("Failed to update the distribution point(s) for package ID: {0}", uniquePackageName));
                    status = false;
                }
            }
            catch (Exception ex)
            {
                // An exception during assignment or refresh leaves the section with whatever it
                // had gathered so far.
                Log.Write(LogLevelEnum.Error, "SUTILS-MUP04", string.Format("An exception occurred: {0}", ex.Message));
                status = false;
            }

            // The success report stops at 95 percent, leaving Work to send the final 100 percent
            // report.
            if (status)
            {
                Log.Write(LogLevelEnum.Error, "SUTILS-MUP05", "Successfully updated package content to distribution point(s)");
                section.SectionTitle = "Distributed Package Content to below Distribution Point(s)";
                detailsSections.Add(section);
                backgroundWorker.ReportProgress(95, new ProgressInformation("Successfully distributed Package Content to Distribution Point(s)", "", detailsSections, 95));
            }
            else
            {
                // The failure report keeps any listed distribution points and adds the error text
                // after them.
                Log.Write(LogLevelEnum.Error, "SUTILS-MUP06", "Failed to distribute package content to Distribution point(s)");
                section.SectionTitle = "Update content to Distributed point(s) failed for package: " + uniquePackageName;
                section.SectionContent += "\n\nError: Updating of content to distribution point(s) failed.\n\tSee see the " +
                    Torritix.CommandIntegrationSuite.SccmUtils.Properties.Resources.ProductName + " log file for more information.";
                detailsSections.Add(section);
                // This 100 percent report is why Work sends no further success message when this
                // method returns false.
                backgroundWorker.ReportProgress(100, new ProgressInformation("Failed to distribute Package Content to Distribution Point(s)", "See Details for more information", detailsSections, 100));
            }
            // Work uses this return value to decide whether to send its own success report.
            return status;
        }
    }
}
