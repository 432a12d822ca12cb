/*
 * Turns a zipped SCE archive into a Configuration Manager software package with one program, and
 * can distribute it to chosen distribution points. CreateCCTKPackage extracts the archive into a
 * fresh temp folder, places the archive itself beside its contents and writes a batch wrapper
 * there; PopulateInformation then reads package.xml from that folder to set the package name and
 * version. Work copies the folder onto the site's SMS share, rewrites PkgSourcePath to the
 * share-relative location, and can first delete the old package. It then creates the package and
 * its program. Creation, deletion and program steps each fill an XML template, write it to a temp
 * .xml file and hand that path to ProcessCCTKPackage, which runs the integration kit installer
 * over the shared Connection. Progress and result details go to the caller through the
 * BackgroundWorker passed to Work.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using Ionic.Zip;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.AdminManagers;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.ManifestProcessing;
using Torritix.CommonFramework;
using Torritix.CommonFramework.Logging;
using System.ComponentModel;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Besides constants, the instance keeps only the connection and an installer object set in the
    /// constructor. Each package's data travels in the SoftwarePackage passed to the methods, and
    /// several of them change that object in place. Later steps read what earlier ones wrote, so
    /// the object must go through the steps in order.
    /// </summary>
    public class CCTKPackageUtils
    {
        #region Constants
        /// <summary>
        /// Used three ways: as the file AddConfigurationWrapper writes into the package folder, as
        /// the launch command chosen by CreateCCTKPackage, and as the command
        /// ProcessProgramForPackage always sets. It is a static field rather than a constant, so a
        /// change to it affects every instance and all three uses at once.
        /// </summary>
        public static string CONFIGURATION_WRAPPER_FILE_NAME = "ConfigurationWrapper.bat";

        /// <summary>
        /// Relative to the site share. Work appends it to "\\server\SMS_site" and the package name
        /// to get the folder it copies into. The same relative path plus the package name becomes
        /// the package's PkgSourcePath.
        /// </summary>
        private const string OSDCCTKPackageFolderPath = @"OSD\lib\Packages\Deployment\Torritix\Client";

        /// <summary>
        /// Opens the package description, the program description and the name built by
        /// GeneratePackageName, so a change here shows up in all three.
        /// </summary>
        private const string PROGRAM_DESCRIPTION = "Torritix Command | Integration Suite for System Center 2012";

        /// <summary>
        /// Placeholder that PopulateInformation replaces with the SCE file name without its
        /// extension.
        /// </summary>
        private const string PACKAGE_NAME_TEMPLATE = "%SCE-PackageName%";
        /// <summary>
        /// GetCCTKPackages keeps only packages whose names start with one of these two prefixes,
        /// compared case-insensitively. PopulateInformation names new packages with the generic
        /// prefix, so packages built here are found again by that lookup.
        /// </summary>
        private const string PACKAGE_PREFIX_CCTK = "CCTK-";
        private const string PACKAGE_PREFIX_GENERIC = "ConfigurationPackage_";

        #region Template Constants
        // Package metadata XML template
        private const string _CCTKCreatePackageTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
                <InstallConfiguration xmlns:xs=""http://www.w3.org/2001/XMLSchema"" SchemaVersion=""1.0"" Created=""2007-10-23T12:00:00.000Z"">
                  <InstallActions>
                    <Folders>     
                      <Folder Action=""Create"" ID=""TORRITIX_CLIENT_FOLDER"">
                        <Name>Torritix Client Packages</Name>
                        <ObjectType>Package</ObjectType>
                      </Folder>
                    </Folders>
                   
                    <Packages>
                      <SWDPackage Action=""Create"" ID=""CCTK_PACKAGE"">
                        <Name>%CCTKPACKAGENAME%</Name>
                        <Description>%DESCRIPTION%
                        </Description>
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
        /// Takes the same four placeholders as the create template but has no Folder element. The
        /// package to remove is identified by the name, version and source path filled in by
        /// ProcessCCTKPackageXML.
        /// </summary>
        private const string _CCTKDeletePackageTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
            <InstallConfiguration xmlns:xs=""http://www.w3.org/2001/XMLSchema"" SchemaVersion=""1.0"" Deleted=""2007-10-23T12:00:00.000Z"">
              <StatusText>Removing %DESCRIPTION% package</StatusText>
              <InstallActions>
                <Packages>
                  <SWDPackage Action=""Delete"" ID=""CCTK_PACKAGE"">
                    <Name>%CCTKPACKAGENAME%</Name>
                    <Description>%DESCRIPTION%</Description>
                    <Version>%VERSION%</Version>
                    <Manufacturer>Torritix</Manufacturer>
                    <PackageType>PACKAGE</PackageType>
                    <PkgSourcePath IsRelative=""true"" RelativeTo=""SiteUncShare"">%SOURCEPATH%</PkgSourcePath>
                  </SWDPackage>
                </Packages>
              </InstallActions>
             </InstallConfiguration>";

        // Program insert
        private const string _ProgramTemplate = @"<?xml version=""1.0"" encoding=""utf-8"" ?>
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

        #endregion
        #endregion

        #region Class Members
        SccmObjectInstaller sccmInstaller = null;
        /// <summary>
        /// Filled with an "as" cast in the constructor, so it is null when the caller passes a
        /// connection of another ConnectionManagerBase type. Every site query, installer and
        /// distribution call in this class then goes through it.
        /// </summary>
        public WqlConnectionManager Connection = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Must be called before any method that talks to the site, since all of them read
        /// Connection.
        /// </summary>
        public CCTKPackageUtils(ConnectionManagerBase Connection)
        {
            this.Connection = Connection as WqlConnectionManager;
            sccmInstaller = new SccmObjectInstaller();
        }
        #endregion

        /// <summary>
        /// Returns null on any failure, such as an unreadable archive or a failed copy, after
        /// logging the message, so callers must check before using the result. For
        /// "C:\in\Latitude.exe" the result has PkgSourcePath "%TEMP%\&lt;random&gt;" and pathToExe
        /// "%TEMP%\&lt;random&gt;\Latitude.exe". Name and version are not set here;
        /// PopulateInformation does that next.
        /// </summary>
        public SoftwarePackage CreateCCTKPackage(String pathtoSCE)
        {
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-CCP01", string.Format("Creating package with: {0}", pathtoSCE));

            // GetRandomFileName returns a name like "abcdefgh.ijk". Dropping the extension leaves
            // an eight-character folder name under the user's temp path, so each call extracts
            // into a new folder.
            String tempFolder = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            String destDir = Path.Combine(Path.GetTempPath(), tempFolder);
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-CCP02", string.Format("Package destination directory: {0}", destDir));

            SoftwarePackage swPackage = null;

            // Call to extract package and copy
            try
            {
                // Extract SCE file into Temp folder;
                using (ZipFile zip = ZipFile.Read(pathtoSCE))
                {
                    // The archive must open as a zip; otherwise Read throws, the catch logs it and
                    // the method returns null. Entries already present in the target are
                    // overwritten without prompting.
                    zip.ExtractAll(destDir, ExtractExistingFileAction.OverwriteSilently);
                }

                // Copy SCE to Temp folder
                String filename = Path.GetFileName(pathtoSCE);
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-CCP03", string.Format("Package file name: {0}", filename));
                // Copies the archive next to its own extracted contents. File.Copy does not
                // overwrite, so this throws, and the method returns null, if the archive contains
                // an entry with the archive's own file name.
                File.Copy(pathtoSCE, Path.Combine(destDir, filename));

                // The destDir needs to be set to PkgSourcePath
                swPackage = new SoftwarePackage(destDir);

                // Picks the launch command. If the archive holds applyconfig.bat, the wrapper is
                // used because the wrapper is what calls applyconfig.bat. Otherwise the archive
                // itself runs silently, for example "Latitude.exe" becomes the quoted
                // "Latitude.exe" followed by " /s".
                if (File.Exists(Path.Combine(destDir, "applyconfig.bat")))
                {
                    swPackage.CommandLineToLaunch = CONFIGURATION_WRAPPER_FILE_NAME;
                }
                else
                {
                    swPackage.CommandLineToLaunch = @"""" + filename + @""" /s";
                }

                // The wrapper is written in both branches, even when the command line above runs
                // the archive directly.
                AddConfigurationWrapper(destDir);

                // Points at the local temp folder for now. Work copies this folder to the share
                // and then replaces the value with a share-relative path.
                swPackage.PkgSourcePath = destDir;
                // Read later by isInvalidSCE and logged by ProcessProgramForPackage; it names the
                // copied archive, not the original path.
                swPackage.pathToExe = Path.Combine(destDir, filename);

                Log.Write(LogLevelEnum.Verbose1, "SUTILS-CCP04", string.Format("Successfully created package: {0}", swPackage.pathToExe));
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-CCP03", string.Format("An exception occurred: {0}", e.Message));
                // Clears the variable so that a partly filled package object is never handed back
                // after an exception.
                swPackage = null;
            }
            return swPackage;
        }

        /// <summary>
        /// Opens the file in append mode. If the extracted archive already held a file with the
        /// wrapper's name, the script text is added after the existing content rather than
        /// replacing it.
        /// </summary>
        private void AddConfigurationWrapper(string destDir)
        {
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-ACW01", "Add SCE wrapper ");

            // The script copies everything beside itself, including subfolders, into %TEMP%,
            // changes into %TEMP% and runs applyconfig.bat with a log argument. It then passes
            // applyconfig.bat's exit code on as its own through exit /b, so the deployment sees
            // the configuration result.
            string content = @"rem @echo off
rem Copyright (c) 2014, Torritix Inc. All Rights Reserved. 
:: Wrapper to run BIOS Configuration Script

xcopy %~dp0* %TEMP% /s/e/y
pushd %TEMP%
applyconfig.bat /log=sce.log
set RC=%ERRORLEVEL%
exit /b %RC%
:: end";

            using (StreamWriter sw = new StreamWriter(Path.Combine(destDir, CONFIGURATION_WRAPPER_FILE_NAME), true))
            {
                sw.WriteLine(content);
            }
            Log.Write(LogLevelEnum.Verbose1, "SUTILS-ACW02", "Successfully added SCE wrapper");
        }

        /// <summary>
        /// True means invalid, so the result is the inverse of the check. Any exception, including
        /// a null package or a missing pathToExe, is logged and also treated as invalid.
        /// </summary>
        public bool isInvalidSCE(SoftwarePackage objCCTKSoftwarePackage)
        {
            try
            {
                // Built from the copied archive that CreateCCTKPackage stored in pathToExe, so
                // CreateCCTKPackage must have run first.
                DUP dup = new DUP(objCCTKSoftwarePackage.pathToExe);
                return !dup.IsValidCCTK_SCE();
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-IIS01", string.Format("An exception occurred: {0}", e.Message));
                return true;
            }
        }

        /// <summary>
        /// Populates the required information into the passed software package
        /// </summary>
        public void PopulateInformation(SoftwarePackage objCCTKSoftwarePackage, string CCTKSceFile)
        {
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-PIN01", "Retrieve package information");

            // The metadata file is read from the root of the package source folder, which at this
            // point is the folder the archive was extracted into.
            string fileName = "package.xml";
            // Starts from the same text as PACKAGE_PREFIX_GENERIC plus the placeholder. With
            // CCTKSceFile "C:\in\Latitude.exe" the final name is "ConfigurationPackage_Latitude".
            string packageName = "ConfigurationPackage_" + PACKAGE_NAME_TEMPLATE;
            string version = "";
            string pathToExe = objCCTKSoftwarePackage.pathToExe;
            

            try
            {
                XmlDocument xmlParser = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as DTDs that
                // package.xml may reference.
                xmlParser.XmlResolver = null;
                string packagePath = Path.Combine(objCCTKSoftwarePackage.PkgSourcePath, fileName);
                // If package.xml is missing or is not well-formed XML, Load throws. The catch then
                // returns before any field of the package object is changed.
                xmlParser.Load(packagePath);

                // Uses the first SoftwareComponent element anywhere in the document. If that
                // element or its vendorVersion attribute is missing, version stays empty and
                // VersionInfo is left as it was.
                if (xmlParser.SelectSingleNode("//SoftwareComponent") != null && 
                    xmlParser.SelectSingleNode("//SoftwareComponent").Attributes["vendorVersion"] != null)
                {
                    version = xmlParser.SelectSingleNode("//SoftwareComponent").Attributes["vendorVersion"].Value;
                }
                // Done inside the try, after Load, so a failed load leaves the package with
                // neither a name nor a version from this method.
                packageName = packageName.Replace(PACKAGE_NAME_TEMPLATE, Path.GetFileNameWithoutExtension(CCTKSceFile));
               
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-PIN04", string.Format("An exception occurred: {0}", e.Message));
                return;
            }

            // PackageName and UniquePackageName always get the same value here. Later lookups use
            // PackageName, while Work's messages use UniquePackageName.
            objCCTKSoftwarePackage.PackageName = objCCTKSoftwarePackage.UniquePackageName = packageName;
            if (!string.IsNullOrEmpty(version))
            {
                objCCTKSoftwarePackage.VersionInfo = new Version(version);
            }

            Log.Write(LogLevelEnum.Verbose1, "SUTILS-PIN02", "Successfully retrieved package information");
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-PIN03", string.Format("Package name: {0}", objCCTKSoftwarePackage.PackageName));
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-PIN03", string.Format("Package version: {0}", objCCTKSoftwarePackage.VersionInfo));
        }

        /// <summary>
        /// Generates the package name based on the MSI information
        /// </summary>
        public string GeneratePackageName(MsiInfo Msi)
        {
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-GPN01", string.Format("{0}: {1}", PROGRAM_DESCRIPTION, Msi.VersionInfo.ToString()));
            return PROGRAM_DESCRIPTION + " " + Msi.VersionInfo.ToString();
        }

        /// <summary>
        /// Connects to SCCM and retrieves a list of all CCTK packages
        /// </summary>
        public List<SoftwarePackage> GetCCTKPackages()
        {
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-GCP01", "Retrieve packages");

            List<SoftwarePackage> objCCTKSoftwarePackageList = new List<SoftwarePackage>();
            // Fetches every package of the plain PACKAGE type from the site. The prefix filtering
            // below is done in memory.
            List<IResultObject> packageObjects = IntegrationKitUtilities.GetAllPackagesByType(this.Connection, IntegrationKitUtilities.PackageType.PACKAGE);

            foreach (IResultObject g_Package in packageObjects)
            {
                // Null entries and packages without a Name property are skipped instead of failing
                // the loop.
                if (g_Package != null && g_Package["Name"] != null)
                {
                    String packageName = g_Package["Name"].StringValue;
                    // Matching ignores case, so "cctk-Latitude" and
                    // "ConfigurationPackage_Latitude" are kept, but "MyCCTK-Latitude" is not,
                    // because the prefix must be at the start.
                    if (!string.IsNullOrEmpty(packageName) &&
                        (packageName.ToLowerInvariant().StartsWith(PACKAGE_PREFIX_CCTK.ToLowerInvariant()) ||
                        packageName.ToLowerInvariant().StartsWith(PACKAGE_PREFIX_GENERIC.ToLowerInvariant())))
                    {
                        // Version and PkgSourcePath are read without the null check used for Name.
                        // The result holds the site's stored source path, which is share-relative
                        // for packages created by Work.
                        SoftwarePackage objCCTKSoftwarePackage = new SoftwarePackage(g_Package["Version"].StringValue, g_Package["PkgSourcePath"].StringValue);
                        objCCTKSoftwarePackage.PackageName = objCCTKSoftwarePackage.UniquePackageName = packageName;

                        Log.Write(LogLevelEnum.Verbose2, "SUTILS-GCP02", string.Format("Package name: {0}", objCCTKSoftwarePackage.PackageName));
                        Log.Write(LogLevelEnum.Verbose2, "SUTILS-GCP02", string.Format("Version: {0}", objCCTKSoftwarePackage.VersionInfo));
                        Log.Write(LogLevelEnum.Verbose2, "SUTILS-GCP02", string.Format("Package source: {0}", objCCTKSoftwarePackage.PkgSourcePath));

                        objCCTKSoftwarePackageList.Add(objCCTKSoftwarePackage);
                    }
                }
            }

            Log.Write(LogLevelEnum.Verbose1, "SUTILS-GCP03", string.Format("Successfully retrieved packages: {0}", objCCTKSoftwarePackageList.Count));

            return objCCTKSoftwarePackageList;
        }

        /// <summary>
        /// Checks if a given software package is present in the list of software packages
        /// </summary>
        public bool IsPackagePresent(string PackageName, List<SoftwarePackage> objCCTKSoftwarePackageList)
        {
            // Compares PackageName with exact, case-sensitive equality, unlike the
            // case-insensitive prefix check in GetCCTKPackages. The list must not be null.
            return objCCTKSoftwarePackageList.Find(foundPackage => foundPackage.PackageName == PackageName) == null ? false : true;
        }

        /// <summary>
        /// Processes a CCTK Package XML
        /// </summary>
        public string ProcessCCTKPackageXML(SoftwarePackage objCCTKSoftwarePackage, bool create)
        {
            Log.Write(LogLevelEnum.Verbose2, "SUTILS-PCX01", "Processing package xml file");

            // Get the package description
            string description = PROGRAM_DESCRIPTION + " provides system configuration abilities for Torritix client systems";

            // Open the xml template
            string packageContent = "";
            // The same package fields fill either the create or the delete template; only the
            // template text differs.
            if (create)
            {
                packageContent = _CCTKCreatePackageTemplate;
            }
            else
            {
                packageContent = _CCTKDeletePackageTemplate;
            }

            // Plain text substitution. VersionInfo must be set or ToString throws. When called
            // from Work, PkgSourcePath is already relative, for example
            // "OSD\lib\Packages\Deployment\Torritix\Client\ConfigurationPackage_Latitude", which
            // matches RelativeTo SiteUncShare in the templates.
            packageContent = packageContent
                                .Replace(@"%CCTKPACKAGENAME%", objCCTKSoftwarePackage.PackageName)
                                .Replace(@"%VERSION%", objCCTKSoftwarePackage.VersionInfo.ToString())
                                .Replace(@"%SOURCEPATH%", objCCTKSoftwarePackage.PkgSourcePath)
                                .Replace(@"%DESCRIPTION%", description);

            // GetTempFileName creates an empty, uniquely named .tmp file. It is renamed to .xml
            // before the text is appended, so the returned path names a file holding only the
            // filled template. The file is left in place for ProcessCCTKPackage to read.
            FileInfo file = new FileInfo(Path.GetTempFileName());
            file.MoveTo(file.FullName.Replace(".tmp", ".xml"));
            File.AppendAllText(file.FullName, packageContent);

            Log.Write(LogLevelEnum.Verbose1, "SUTILS-PCX02", string.Format("Sucessfully processed package xml file: {0} ", file.FullName));

            return file.FullName;
        }

        /// <summary>
        /// This function creates a package with the passed in metadata xml file
        /// </summary>
        public bool ProcessCCTKPackage(String FileName)
        {
            // Returns true only when the installer returns 0. The error text it reports is
            // received but only the numeric code is logged. A new installer is built on the shared
            // Connection for each call.
            bool success = true;
            int iRet = 0;
            string error;
            SccmObjectInstallerTorritixExtensions SccmInstaller = new SccmObjectInstallerTorritixExtensions(Connection);

            Log.Write(LogLevelEnum.Verbose2, "SUTILS-PCP01", string.Format("Installing components from XML file: {0} ", FileName));

            // The log folder comes from the installer object itself, so installer logs go wherever
            // that class points them.
            if ((iRet = SccmInstaller.InstallComponentsFromXmlFile(FileName, SccmInstaller.LogDir, out error)) != 0)
            {
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PCP02", string.Format("Failed to install components from XML file: {0} ", iRet));
                success = false;
            }

            Log.Write(LogLevelEnum.Verbose1, "SUTILS-PCP03", string.Format("Exiting with a return value: {0}", success));

            return success;
        }

        /// <summary>
        /// This function creates the delete xml file for the existing package
        /// </summary>
        public String DeleteCCTKPackageXML(CCTKPackage cctkPackage)
        {
            // Builds the delete XML and returns its path without running it. The caller must pass
            // the path to ProcessCCTKPackage to actually remove the package.
            return ProcessCCTKPackageXML(cctkPackage, false);
        }

        /// <summary>
        /// Create program for package by passing in the package unique id
        /// The Program information is retrieved from the passed in software package
        /// </summary>
        public bool ProcessProgramForPackage(SoftwarePackage objCCTKSoftwarePackage)
        {
            bool success = true;

            Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP01", string.Format("Processing Software Package: {0}", objCCTKSoftwarePackage));

            // Comes after the first log call, which only formats the object and so works for null
            // too. The later logging dereferences the object.
            if (objCCTKSoftwarePackage == null)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-PPP02", "Software package object passed in is null. Returning false");
                return false;
            }

            try
            {
                String package = _ProgramTemplate;

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP03", string.Format("Command Line: {0}", objCCTKSoftwarePackage.CommandLineToLaunch));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP03", string.Format("Path to Exe: {0}", objCCTKSoftwarePackage.pathToExe));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP03", string.Format("Package Source Path: {0}", objCCTKSoftwarePackage.PkgSourcePath));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP03", string.Format("Package Name: {0}", objCCTKSoftwarePackage.PackageName));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP03", string.Format("Version Info: {0}", objCCTKSoftwarePackage.VersionInfo.ToString()));
               
                // Finds the package by both name and version string, so it must run after the
                // package has been created with exactly these values. VersionInfo must be set
                // here.
                IResultObject cctkPackage = IntegrationKitUtilities.GetPackageByName(Connection, objCCTKSoftwarePackage.PackageName, IntegrationKitUtilities.PackageType.PACKAGE, objCCTKSoftwarePackage.VersionInfo.ToString());
                if (cctkPackage == null)
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-PPP04", "Unable to get package name");
                    return false;
                }

                if (Array.FindAll(cctkPackage.PropertyNames, s => s.Equals("PackageID")) == null)
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-PPP05", "Unable to get Package ID property");
                    return false;
                }

                // The site's PackageID ties the new program to this package in the template below.
                String packageID = cctkPackage["PackageID"].StringValue;

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP06", string.Format("Package ID: {0}", packageID));

                // Always switches the program to the wrapper, whatever CreateCCTKPackage chose.
                // The change stays on the package object after this call returns. The program name
                // is fixed and the working directory is left empty.
                objCCTKSoftwarePackage.CommandLineToLaunch = CONFIGURATION_WRAPPER_FILE_NAME; 

                package = package.Replace("%EXISTINGPACKAGEID%", packageID)
                                 .Replace("%PROGRAMNAME%", "Self-Contained Executable Launcher")
                                 .Replace("%COMMAND%", objCCTKSoftwarePackage.CommandLineToLaunch)
                                 .Replace("%DESCRIPTION%", PROGRAM_DESCRIPTION + " program launcher")
                                 .Replace("%WORKINGDIRECTORY%", string.Empty);

                // Same temp-file pattern as ProcessCCTKPackageXML: an empty unique .tmp file
                // renamed to .xml, then filled with the program template.
                FileInfo file = new FileInfo(Path.GetTempFileName());
                file.MoveTo(file.FullName.Replace(".tmp", ".xml"));
                File.AppendAllText(file.FullName, package);

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-PPP07", string.Format("Created temporary XML file: {0} ", file.FullName));
                
                // The method's result is the installer's result for the program XML; a thrown
                // exception is caught below and gives false.
                success = ProcessCCTKPackage(file.FullName);
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-PPP08", string.Format("An exception occurred: {0}", e.Message));
                success = false;
            }

            Log.Write(LogLevelEnum.Verbose1, "SUTILS-PPP09", "Successfully processed software package");

            return success;
        }

        /// <summary>
        /// Recursively copies the contents of the source directory into the target directory
        /// </summary>
        private void CopyAll(System.IO.DirectoryInfo source, System.IO.DirectoryInfo target)
        {
            // Copy source to target
            if (!Directory.Exists(target.FullName))
            {
                // Creates the whole target path if needed. This matters for the first package,
                // when the shared client folder on the share may not exist yet.
                Directory.CreateDirectory(target.FullName);
            }

            foreach (System.IO.FileInfo file in source.GetFiles())
            {
                // Overwrites files that already exist in the target. In Work the target was just
                // deleted, so nothing is normally there.
                file.CopyTo(Path.Combine(target.ToString(), file.Name), true);
            }

            // Copy sub-directories
            foreach (System.IO.DirectoryInfo subdir in source.GetDirectories())
            {
                // CreateSubdirectory also returns a folder that already exists, and the recursion
                // then copies each level in turn until the deepest folders are reached.
                System.IO.DirectoryInfo targetSubDir = target.CreateSubdirectory(subdir.Name);
                CopyAll(subdir, targetSubDir);
            }
        }

        /// <summary>
        /// This function releases the existing package, creates delete file and delete the existing package
        /// The function then creates a package
        /// </summary>
        public void Work(SoftwarePackage objCCTKSoftwarePackage, bool toDelete, List<string> distributionPoints, BackgroundWorker backgroundWorker)
        {
            // The steps run in a fixed order: copy the files to the share, delete the local copy,
            // switch PkgSourcePath to its relative form, optionally delete the old package, then
            // create the package and its program, then distribute. Each thrown exception skips all
            // later steps and ends in the catch at the bottom, which reports failure at 100
            // percent.
            try
            {
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR01", "Copy contents to package directory");

                string packageSource = string.Empty;
                // Both values come from the connection's named values. The "as" cast gives null
                // when a key holds something other than a string, which the check below treats
                // like a missing value.
                string ServerName = (Connection.NamedValueDictionary["ServerName"] as string);
                string SiteCode = (Connection.NamedValueDictionary["ConnectedSiteCode"] as string);

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR02", string.Format("Server name: {0}", ServerName));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR03", string.Format("Site code: {0}", SiteCode));

                if (string.IsNullOrEmpty(ServerName) || string.IsNullOrEmpty(SiteCode))
                {
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR04: ", string.Format("Failed to create the default share"));
                    throw new Exception("Error in creating the path to the default share");
                }

                // For server "cm01" and site code "ABC" this gives "\\cm01\SMS_ABC".
                packageSource = string.Format(@"\\{0}\SMS_{1}", ServerName, SiteCode);

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR05", string.Format("Default share: {0}", packageSource));

                backgroundWorker.ReportProgress(20, new ProgressInformation("Copying contents to package directory...", "", 20));

                #region Local Variables
                string Client_PackagesFolder = System.IO.Path.Combine(packageSource, OSDCCTKPackageFolderPath);
                // Continuing the example, the target becomes
                // "\\cm01\SMS_ABC\OSD\lib\Packages\Deployment\Torritix\Client\ConfigurationPackage_Latitude",
                // one folder per package name.
                Client_PackagesFolder = System.IO.Path.Combine(Client_PackagesFolder, objCCTKSoftwarePackage.PackageName);

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR06", string.Format("Package directory: {0}", Client_PackagesFolder));
                #endregion

                #region Check if packages already exist

                if (Directory.Exists(Client_PackagesFolder))
                {
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR07", "Package directory already exists; deleting existing package directory");

                    // Removes the old folder with all its contents first, so files from an earlier
                    // package of the same name do not remain among the new ones.
                    Directory.Delete(Client_PackagesFolder, true);

                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR08", "Successfully deleted existing directory");
                }

                #endregion

                // Copy sources to package folder
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR09", "Package source path: " + objCCTKSoftwarePackage.PkgSourcePath);

                DirectoryInfo sourceDirInfo = new DirectoryInfo(objCCTKSoftwarePackage.PkgSourcePath);
                if (sourceDirInfo == null)
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR10", "Failed to create package source path");
                    throw new Exception("Error in creating directoryInfo object for package source path");
                }

                DirectoryInfo destinationDirInfo = new DirectoryInfo(Client_PackagesFolder);
                if (destinationDirInfo == null)
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR11", "Failed to create package directory");
                    throw new Exception("Error in creating DirectoryInfo object for package directory");
                }

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR12", string.Format("Copying package contents"));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR12", string.Format("Source: {0}", sourceDirInfo));
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR12", string.Format("Destination: {0}", destinationDirInfo));
                // Copies the local temp folder from CreateCCTKPackage, with all subfolders, onto
                // the share.
                CopyAll(sourceDirInfo, destinationDirInfo);

                try
                {
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR13", string.Format("Deleting package source path: {0}", objCCTKSoftwarePackage.PkgSourcePath));
                    // The share copy is already complete, so a failure to remove the local temp
                    // folder is only logged and does not stop the run.
                    Directory.Delete(objCCTKSoftwarePackage.PkgSourcePath, true);
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR14", "Successfully deleted package source path");
                }
                catch (Exception ex)
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR15", string.Format("Failed to delete: {0}", ex.Message));
                }

                // From here on the source path is relative to the site share rather than a local
                // folder, because the package templates mark PkgSourcePath as relative to
                // SiteUncShare. For example, "ConfigurationPackage_Foo" becomes
                // "OSD\lib\Packages\Deployment\Torritix\Client\ConfigurationPackage_Foo". Any step
                // below that reads PkgSourcePath sees this relative form.
                objCCTKSoftwarePackage.PkgSourcePath = System.IO.Path.Combine(OSDCCTKPackageFolderPath, objCCTKSoftwarePackage.PackageName);

                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR16", string.Format("Setting the package source path to the final source path: {0} ", objCCTKSoftwarePackage.PkgSourcePath));

                // Delete if requested
                if (toDelete)
                {
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR17", "Deleting existing package");
                    backgroundWorker.ReportProgress(35, new ProgressInformation("Deleting old package", "", 35));

                    // The delete XML is built from the new relative source path and the current
                    // version. If deletion fails, the run stops before a new package is created.
                    if (!ProcessCCTKPackage(ProcessCCTKPackageXML(objCCTKSoftwarePackage, false))) //toDelete package
                    {
                        Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR18", "Failed to delete the existing package");
                        throw new Exception("Error in deleting the existing package");
                    }
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR19", "Successfully deleted the existing package");

                    backgroundWorker.ReportProgress(50, new ProgressInformation("Successfully deleted the old package", "", 50));
                }

                // create a new package
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR20", "Creating the new package");
                backgroundWorker.ReportProgress(65, new ProgressInformation("Creating the new package", "", 65));
                // Failure to create the package stops the run here, before a program is added.
                if (!ProcessCCTKPackage(ProcessCCTKPackageXML(objCCTKSoftwarePackage, true))) //create a new package
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR21", "Failed to create the new package");
                    throw new Exception("Error in creating the New Package");
                }
                backgroundWorker.ReportProgress(65, new ProgressInformation("Created the new package", "", 70));

                // Create a program for a package
                backgroundWorker.ReportProgress(65, new ProgressInformation("Creating an associated program for the package", "", 75));

                // Must follow creation, because ProcessProgramForPackage looks the package up by
                // name and version to get its PackageID.
                if (!ProcessProgramForPackage(objCCTKSoftwarePackage))
                {
                    throw new Exception("Error in creating the associated program for the package");
                }

                backgroundWorker.ReportProgress(75, new ProgressInformation("Created the program for the package", "", 75));

                #region Logging
                // Create contents for final log window
                List<DetailsSection> packageInfo = new List<DetailsSection>();
                DetailsSection packageCreated = new DetailsSection();
                packageCreated.SectionTitle = "Created Package:";
                // Shows the share-relative source path and version of the created package in the
                // final details.
                packageCreated.SectionContent = "\nPackage Source :   " + objCCTKSoftwarePackage.PkgSourcePath + "\n\tVersion :    " + objCCTKSoftwarePackage.VersionInfo.ToString();
                packageInfo.Add(packageCreated);

                backgroundWorker.ReportProgress(85, new ProgressInformation("Successfully created the package in Configuration Manager", "", packageInfo, 85));
                #endregion

                #region To Distributed Package contents to distribution point(s)
                
                // distributionPoints must not be null, since Count is read even when no points are
                // selected. An empty list skips distribution and counts as success.
                Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR22", "Distribute package content to Distribution points (if any selected); Selected Count = " + distributionPoints.Count);
                bool success = true;

                if (distributionPoints.Count > 0)
                {
                    backgroundWorker.ReportProgress(90, new ProgressInformation("Distributing package content to distribution point(s)", "", 90));

                    // The package is looked up again by name and version to get the PackageID the
                    // distribution calls need.
                    IResultObject packageObject = IntegrationKitUtilities.GetPackageByName(Connection, objCCTKSoftwarePackage.PackageName, IntegrationKitUtilities.PackageType.PACKAGE, objCCTKSoftwarePackage.VersionInfo.ToString());
                    if (Array.FindAll(packageObject.PropertyNames, s => s.Equals("PackageID")) == null)
                    {
                        Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR23", "Error in retrieving package ID");

                        packageCreated = new DetailsSection();
                        packageCreated.SectionTitle = "Update Content to Distribution Point(s) Failed: " + objCCTKSoftwarePackage.PackageName;
                        packageCreated.SectionContent = "\nError: Unable to retrieve package ID. (See log file for more information.)\n";
                        packageInfo.Add(packageCreated);

                        backgroundWorker.ReportProgress(100, new ProgressInformation("Update content to distribution point(s) failed", "See Details for more information", "", 100));

                        success = false;
                    }
                    else
                    {
                        String packageID = packageObject["PackageID"].StringValue;
                        // UniquePackageName is passed only for the failure messages shown by
                        // ManageAndUpdatePackage.
                        success = ManageAndUpdatePackage(backgroundWorker, packageID, objCCTKSoftwarePackage.UniquePackageName, distributionPoints);
                    }
                }

                #endregion

                // On failure, 100 percent has already been reported with the error details, either
                // by ManageAndUpdatePackage or by the branch above, so nothing more is reported
                // here.
                if (success)
                {
                    backgroundWorker.ReportProgress(100, new ProgressInformation("Package successfully created in Configuration Manager.", "See Details for more information", "", 100));
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR24", "Package name: " + objCCTKSoftwarePackage.UniquePackageName);
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR24", "Package source: " + objCCTKSoftwarePackage.PkgSourcePath);
                    Log.Write(LogLevelEnum.Verbose2, "SUTILS-WOR24", "Package version: " + objCCTKSoftwarePackage.VersionInfo);

                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR25", "Package successfully created in Configuration Manager");
                }
            }
            catch (Exception e)
            {
                // Every exception thrown above ends here, both library errors and those raised on
                // purpose. Depending on where it failed, PkgSourcePath in the report may still be
                // the local folder or may already be the relative form.
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-WOR26", string.Format("An exception occurred: {0}", e.Message));

                List<DetailsSection> packageInfo = new List<DetailsSection>();
                DetailsSection packageCreated = new DetailsSection();
                packageCreated.SectionTitle = "Package Creation Failed: " + objCCTKSoftwarePackage.UniquePackageName;
                // Includes the full exception text, with its stack, in the details shown to the
                // user.
                packageCreated.SectionContent = "\nPackage Source :   " + objCCTKSoftwarePackage.PkgSourcePath + "\n\tVersion :    " + objCCTKSoftwarePackage.VersionInfo.ToString() + "\n\n" + 
                                                "Error: package creation failed. The following exception occurred.\n       (Also see the " + Properties.Resources.ProductName + " log file for more information.)" + "\n\n\t" + e.ToString() + "\n";
                packageInfo.Add(packageCreated);

                backgroundWorker.ReportProgress(100, new ProgressInformation("Exception occurred", "See Details for more information", packageInfo, 100));
            }
        }

        /// <summary>
        /// Perform the update for the distribution point by councurrently refreshing the status by calling 
        /// update the DP after the distribution has been posted
        /// </summary>
        private bool ManageAndUpdatePackage(BackgroundWorker backgroundWorker, string PkgID, string uniquePackageName, List<string> distributionPoints)
        {
            // Assigns the package to the chosen points, then asks the site to update them. Returns
            // false if the update call returns null or anything throws. It reports 95 percent on
            // success and 100 percent on failure, each with its details.
            bool success = true;

            Log.Write(LogLevelEnum.Verbose2, "SUTILS-MUP01", string.Format("Update package contents for package ID: {0}", PkgID));

            List<DetailsSection> packageInfo = new List<DetailsSection>();
            DetailsSection packageDistributedToDP = new DetailsSection();

            try
            {
                DistributionPoint DPobject = new DistributionPoint(Connection);
                // Maps each distribution point to whether assigning the package to it succeeded.
                Dictionary<string, bool> retVal = DPobject.AssignPackageToDistributionPoints(PkgID, distributionPoints);
                IResultObject updateDpStatus = IntegrationKitUtilities.UpdateTheDP(Connection, PkgID, IntegrationKitUtilities.PackageType.PACKAGE);

                // Counts every entry, including failed ones, so the numbers keep the list order.
                // For three points where the second failed, the details show (1) and (3).
                int count = 1;
                foreach (KeyValuePair<string, bool> retKeyValue in retVal)
                {
                    if (retKeyValue.Value)
                    {
                        Log.Write(LogLevelEnum.Verbose2, "SUTILS-MUP02", string.Format("Distribution point: ({0}) {1}", count.ToString(), retKeyValue.Key));
                        packageDistributedToDP.SectionContent += "\n\t(" + count.ToString() + ")" + retKeyValue.Key;
                    }
                    count++;
                }

                // Overall success depends only on the update call. A failed assignment to one
                // point drops it from the list but does not make the method return false.
                if (updateDpStatus == null)
                {
                    Log.Write(LogLevelEnum.Verbose1, "SUTILS-MUP03", string.Format("Failed to update the distribution point(s) for package: {0}", uniquePackageName));
                    success = false;
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-MUP04", string.Format("An exception occurred: {0}", e.Message));
                success = false;
            }

            if (success)
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-MUP05", "Successfully updated package contents to distribution point(s)");

                packageDistributedToDP.SectionTitle = "Distributed Package Content to the Following Distribution Point(s)";
                packageInfo.Add(packageDistributedToDP);

                // Reported at 95 percent; Work sends the final 100 percent success report
                // afterwards.
                backgroundWorker.ReportProgress(95, new ProgressInformation("Successfully distributed package content to distribution point(s)", "", packageInfo, 95));
            }
            else
            {
                Log.Write(LogLevelEnum.Verbose1, "SUTILS-MUP06", "Failed to distribute package content to distribution point(s)");

                packageDistributedToDP.SectionTitle = "Update Content to Distribution Point(s) Failed for Package: " + uniquePackageName;
                // Appended after any points already listed, so the user still sees which
                // assignments succeeded before the update failed.
                packageDistributedToDP.SectionContent += "\n\nError: Updating of content to distribution point(s) failed.\n\tSee see the " + Properties.Resources.ProductName + " log file for more information.";
                packageInfo.Add(packageDistributedToDP);

                backgroundWorker.ReportProgress(100, new ProgressInformation("Failed to distribute package content to distribution point(s)", "See Details for more information", packageInfo, 100));
            }

            return success;
        }
    }
}
