// Stand-in for the Configuration Manager integration development kit (Microsoft.ConfigurationManagement.IntegrationDevelopmentKit):
// IntegrationKitUtilities answers from the in-memory site, SccmObjectInstaller applies the kit's install XML to it.
// Only the members the plug-ins call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    public class IntegrationKitUtilities
    {
        /// <summary>PACKAGE and Software both name a software distribution package (SMS_Package).</summary>
        public enum PackageType { PACKAGE, Software, Driver, BOOT_IMAGE }

        internal static string ClassOf(PackageType type)
        {
            switch (type)
            {
                case PackageType.Driver: return "SMS_DriverPackage";
                case PackageType.BOOT_IMAGE: return "SMS_BootImagePackage";
                default: return "SMS_Package";
            }
        }

        /// <summary>Class of a PackageType element's text (PACKAGE, DRIVER, BOOT_IMAGE).</summary>
        internal static string ClassOf(string packageType)
        {
            PackageType type;
            return ClassOf(Enum.TryParse(packageType?.Trim(), true, out type) ? type : PackageType.PACKAGE);
        }

        public static List<IResultObject> GetAllPackagesByType(WqlConnectionManager connection, PackageType type)
        {
            return connection.QueryProcessor.ExecuteQuery("SELECT * FROM " + ClassOf(type)).Cast<IResultObject>().ToList();
        }

        /// <summary>The package of that type with that name and version; null if there is none.</summary>
        public static IResultObject GetPackageByName(WqlConnectionManager connection, string name, PackageType type, string version)
        {
            SiteRow row = FindPackage(connection.Site, ClassOf(type), name, version);
            return row == null ? null : new ResultObject(connection.Site, row);
        }

        internal static SiteRow FindPackage(Site site, string className, string name, string version)
        {
            return site.Of(className).FirstOrDefault(r => string.Equals(r.Get("Name"), name, StringComparison.OrdinalIgnoreCase)
                && (version == null || string.Equals(r.Get("Version") ?? "", version, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Deletes the package with its programs, drivers' links, folder items and distribution point assignments.</summary>
        public bool DeletePackage(WqlConnectionManager connection, string name, PackageType type, string version)
        {
            return SccmObjectInstaller.DeletePackageRow(connection.Site, FindPackage(connection.Site, ClassOf(type), name, version));
        }

        /// <summary>Refreshes the package's content on its distribution points; null if the package does not exist.</summary>
        public static IResultObject UpdateTheDP(WqlConnectionManager connection, string packageId, PackageType type)
        {
            Site site = connection.Site;
            SiteRow row = site.Of(ClassOf(type)).FirstOrDefault(r => r.Get("PackageID") == packageId);
            if (row == null) return null;
            lock (site)
            {
                int version;
                int.TryParse(row.Get("SourceVersion"), out version);
                row["SourceVersion"] = (version + 1).ToString();
                row["SourceDate"] = DateTime.UtcNow.ToString("yyyyMMddHHmmss.000000+000");
                foreach (SiteRow dp in site.Of("SMS_DistributionPoint").Where(d => d.Get("PackageID") == packageId))
                    dp["SourceVersion"] = row["SourceVersion"];
            }
            return new ResultObject(site, row);
        }

        public static string GetROStringProperty(IResultObject resultObject, string propertyName)
        {
            try { return resultObject[propertyName].StringValue; }
            catch (Exception) { return null; }
        }

        public static XmlNodeList GetXmlNodeList(XmlDocument document, string xpath) => document.SelectNodes(xpath);

        public static string GetXmlAttribute(XmlNode node, string attributeName) => node?.Attributes?[attributeName]?.Value;

        public static string GetXmlNodeValue(XmlNode node, string xpath) => node?.SelectSingleNode(xpath)?.InnerText;

        /// <summary>root\key\name from the registry (root a full hive name, or a key under HKEY_LOCAL_MACHINE); null if absent.</summary>
        public static string GetSafeRegistryStringValue(string root, string key, string name)
        {
            return ReadRegistry(root, key, name) as string;
        }

        /// <summary>As GetSafeRegistryStringValue for a DWORD; -1 if absent.</summary>
        public static int GetSafeRegistryDwordValue(string root, string key, string name)
        {
            object value = ReadRegistry(root, key, name);
            return value is int ? (int)value : -1;
        }

        static object ReadRegistry(string root, string key, string name)
        {
            try
            {
                string path = string.IsNullOrEmpty(key) ? root : root + "\\" + key;
                if (path.StartsWith("HKEY_", StringComparison.OrdinalIgnoreCase))
                    return Microsoft.Win32.Registry.GetValue(path, name, null);
                using (var k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
                    return k?.GetValue(name);
            }
            catch (Exception) { return null; }
        }

        /// <summary>The console's install folder, ending in a separator: SMS_ADMIN_UI_PATH, else AdminConsole under the temp folder.</summary>
        public static string GetAdminUIDir()
        {
            string dir = Environment.GetEnvironmentVariable("SMS_ADMIN_UI_PATH");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "AdminConsole");
            return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) || dir.EndsWith("\\") ? dir : dir + Path.DirectorySeparatorChar;
        }

        /// <summary>The console stand-in is a current console.</summary>
        public static bool IsConfigMgr2012AndAbove => true;
        public static bool IsConfigMgr2012SP1AndAbove(WqlConnectionManager connection) => SiteVersion(connection) >= new Version(5, 0, 7804);
        public static bool IsConfigMgr2012R2AndAbove(WqlConnectionManager connection) => SiteVersion(connection) >= new Version(5, 0, 7958);

        static Version SiteVersion(WqlConnectionManager connection)
        {
            Version v;
            return Version.TryParse(connection.Site.Version, out v) ? v : new Version(0, 0);
        }
    }

    /// <summary>
    /// Applies the kit's XML to the site: InstallConfiguration files (folders, packages, programs), driver package
    /// import nodes (Folders, DriverPackage, Driver), boot image creation and driver injection. A boot image (.wim)
    /// is a plain file; its mounted content is kept in the folder "&lt;wim&gt;.files" beside it.
    /// </summary>
    public class SccmObjectInstaller
    {
        public enum InstallerReturnValue { Success, Failed, DPC_SUCCESS }

        public WqlConnectionManager Connection { get; set; }
        public string LogDir { get; set; }

        // XML node IDs of objects this installer created, so later nodes can refer to them (Driver -> DriverPackage).
        readonly Dictionary<string, SiteRow> created = new Dictionary<string, SiteRow>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> mounted = new Dictionary<string, string>();
        string progressMessage, lastReadMessage;

        Site Site => Connection.Site;

        public InstallerReturnValue SetupInstall()
        {
            if (Connection == null || string.IsNullOrEmpty(LogDir)) return InstallerReturnValue.Failed;
            Directory.CreateDirectory(LogDir);
            WriteLog("SetupInstall.log", "Setup installed on site " + Site.SiteCode);
            return InstallerReturnValue.Success;
        }

        /// <summary>Runs InstallConfiguration/InstallActions: Folders, Packages (Create/Delete), Programs. 0 on success.</summary>
        public int InstallComponentsFromXmlFile(string file, string logDir, out string status)
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(file);
                XmlNode actions = doc.SelectSingleNode("/InstallConfiguration/InstallActions");
                if (actions == null) throw new InvalidDataException("No InstallConfiguration/InstallActions in " + file);
                foreach (XmlElement group in actions.ChildNodes.OfType<XmlElement>())
                    foreach (XmlElement node in group.ChildNodes.OfType<XmlElement>())
                        if (node.Name == "Folder") CreateFolder(node);
                        else if (node.Name == "Program") CreateProgram(node);
                        else if (node.GetAttribute("Action") == "Delete") DeletePackage(node);
                        else CreatePackage(node, IntegrationKitUtilities.ClassOf(Text(node, "PackageType")));
                status = Text(doc.DocumentElement, "StatusText") ?? "Success";
                WriteLog(logDir, "InstallComponents.log", file + ": " + status);
                return 0;
            }
            catch (Exception e)
            {
                status = e.Message;
                WriteLog(logDir, "InstallComponents.log", file + ": " + status);
                return 1;
            }
        }

        /// <summary>One node of a driver import: Folders, DriverPackage (Create) or Driver (CreateFromInf/CreateFromOem).</summary>
        public InstallerReturnValue ProcessTorritixDriverPackageImportXmlNode(XmlNode node)
        {
            try
            {
                var e = (XmlElement)node;
                if (e.Name == "Folders") foreach (XmlElement f in e.ChildNodes.OfType<XmlElement>()) CreateFolder(f);
                else if (e.Name == "DriverPackage") CreatePackage(e, "SMS_DriverPackage");
                else if (e.Name == "Driver") CreateDriver(e);
                else throw new InvalidDataException("Unknown driver import node " + e.Name);
                return InstallerReturnValue.DPC_SUCCESS;
            }
            catch (Exception ex)
            {
                WriteDriverImportLog("Failed: " + ex.Message + Environment.NewLine);
                return InstallerReturnValue.Failed;
            }
        }

        public void WriteDriverImportLog(string text) => WriteLog("DriverImport.log", text);

        /// <summary>The wim the BootImagePackage node is made from: its PkgSourcePath.</summary>
        public FileInfo GetExistingBootWim(XmlNode bootImagePackageNode)
        {
            return new FileInfo(IntegrationKitUtilities.GetXmlNodeValue(bootImagePackageNode, "PkgSourcePath").Trim());
        }

        /// <summary>BootImagePackage Action="CreateFromExistingWim": copies the wim to ImageImportPath and adds the boot image package.</summary>
        public InstallerReturnValue CreateBootWim(XmlNode bootImagePackageNode, FileInfo existingWim)
        {
            var e = (XmlElement)bootImagePackageNode;
            string name = Text(e, "Name"), version = Text(e, "Version"), target = Text(e, "ImageImportPath");
            Progress("Creating boot image " + name + " from " + existingWim.FullName);
            if (!existingWim.Exists) { Progress("Source boot image not found: " + existingWim.FullName); return InstallerReturnValue.Failed; }
            if (IntegrationKitUtilities.FindPackage(Site, "SMS_BootImagePackage", name, version) != null) { Progress("Boot image already exists: " + name); return InstallerReturnValue.Failed; }
            new FileInfo(target).Directory.Create();
            existingWim.CopyTo(target, true);
            if (Directory.Exists(existingWim.FullName + ".files")) CopyFolder(existingWim.FullName + ".files", target + ".files");
            var row = new SiteRow("SMS_BootImagePackage");
            row["Name"] = name;
            row["Description"] = Text(e, "Description") ?? "";
            row["Version"] = version;
            row["Architecture"] = string.Equals(Text(e, "Architecture"), "x64", StringComparison.OrdinalIgnoreCase) ? "9" : "0";
            row["PkgSourcePath"] = target;
            row["ImagePath"] = target;
            row["Manufacturer"] = Text(e, "Manufacturer") ?? "";
            Site.Add(row);
            Progress("Boot image package created: " + row["PackageID"]);
            return InstallerReturnValue.Success;
        }

        /// <summary>BootImagePackage_InjectChanges: records each ImportDriver's DriverSourcePath on the boot image (ReferencedDrivers, '|'-separated).</summary>
        public InstallerReturnValue ProcessBootImageInjection(XmlNode injectChangesNode)
        {
            string name = IntegrationKitUtilities.GetXmlNodeValue(injectChangesNode, "PackageToModify");
            SiteRow image = IntegrationKitUtilities.FindPackage(Site, "SMS_BootImagePackage", name, null);
            if (image == null) return InstallerReturnValue.Failed;
            var drivers = injectChangesNode.SelectNodes("ImportDrivers/ImportDriver/DriverSourcePath").Cast<XmlNode>().Select(n => n.InnerText.Trim()).ToList();
            if (drivers.Any(d => !File.Exists(d))) return InstallerReturnValue.Failed;
            lock (Site)
                image["ReferencedDrivers"] = string.Join("|", new[] { image.Get("ReferencedDrivers") }.Where(s => !string.IsNullOrEmpty(s)).Concat(drivers));
            Progress("Injected " + drivers.Count + " drivers into " + name);
            return InstallerReturnValue.Success;
        }

        /// <summary>Mounts the wim into the folder: its content ("&lt;wim&gt;.files") is copied there.</summary>
        public InstallerReturnValue MountWimFile(string wimFile, string mountDir)
        {
            if (!File.Exists(wimFile) || mounted.ContainsKey(mountDir)) return InstallerReturnValue.Failed;
            Directory.CreateDirectory(mountDir);
            if (Directory.Exists(wimFile + ".files")) CopyFolder(wimFile + ".files", mountDir);
            mounted[mountDir] = wimFile;
            return InstallerReturnValue.Success;
        }

        /// <summary>Unmounts the folder; with commit its content becomes the wim's content.</summary>
        public InstallerReturnValue UnMountWimFile(string mountDir, bool commit)
        {
            string wimFile;
            if (!mounted.TryGetValue(mountDir, out wimFile)) return InstallerReturnValue.Failed;
            if (commit)
            {
                if (Directory.Exists(wimFile + ".files")) Directory.Delete(wimFile + ".files", true);
                CopyFolder(mountDir, wimFile + ".files");
                File.SetLastWriteTimeUtc(wimFile, DateTime.UtcNow);
            }
            Directory.Delete(mountDir, true);
            mounted.Remove(mountDir);
            return InstallerReturnValue.Success;
        }

        /// <summary>The latest progress message if it changed since the last call, else an empty string.</summary>
        public string GetMostRecentProgressLogMessageIfChanged()
        {
            lock (mounted)
            {
                if (progressMessage == lastReadMessage) return string.Empty;
                return lastReadMessage = progressMessage;
            }
        }

        internal static bool DeletePackageRow(Site site, SiteRow package)
        {
            if (package == null) return false;
            string id = package.Get("PackageID");
            lock (site)
            {
                site.Rows.RemoveAll(r => r == package
                    || (r.Get("PackageID") == id && (r.ClassName == "SMS_Program" || r.ClassName == "SMS_DistributionPoint"))
                    || (r.ClassName == "SMS_ObjectContainerItem" && r.Get("InstanceKey") == id));
                foreach (SiteRow driver in site.Rows.Where(r => r.ClassName == "SMS_Driver"))
                    driver["PackageIDs"] = string.Join(",", (driver.Get("PackageIDs") ?? "").Split(',').Where(p => p != "" && p != id));
            }
            return true;
        }

        void Progress(string message) { lock (mounted) progressMessage = message; WriteLog("BootImage.log", message); }

        void CreateFolder(XmlElement e)
        {
            created[e.GetAttribute("ID")] = Folder(Text(e, "Name"), Text(e, "ObjectType"));
        }

        SiteRow Folder(string name, string type)
        {
            SiteRow folder = Site.Of("SMS_ObjectContainerNode").FirstOrDefault(r => r.Get("Name") == name && r.Get("ObjectType") == type);
            if (folder == null)
            {
                folder = new SiteRow("SMS_ObjectContainerNode");
                folder["ContainerNodeID"] = Site.NextId("ContainerNodeID", "");
                folder["Name"] = name;
                folder["ObjectType"] = type;
                Site.Add(folder);
            }
            return folder;
        }

        /// <summary>A Folder child (FolderName = a folder node's ID or name) puts the object into that folder; Action="Create" makes a missing one.</summary>
        void PutInFolder(XmlElement e, SiteRow item, string key)
        {
            var f = e.SelectSingleNode("Folder") as XmlElement;
            if (f == null) return;
            string folderName = f.GetAttribute("FolderName");
            SiteRow folder;
            if (!created.TryGetValue(folderName, out folder))
                folder = Site.Of("SMS_ObjectContainerNode").FirstOrDefault(r => r.Get("Name") == folderName);
            if (folder == null && f.GetAttribute("Action") == "Create")
                folder = Folder(folderName, item.ClassName.Substring("SMS_".Length));
            if (folder == null) throw new InvalidDataException("Folder not found: " + folderName);
            var link = new SiteRow("SMS_ObjectContainerItem");
            link["ContainerNodeID"] = folder["ContainerNodeID"];
            link["InstanceKey"] = key;
            link["ObjectType"] = folder.Get("ObjectType");
            Site.Add(link);
        }

        void CreatePackage(XmlElement e, string className)
        {
            string name = Text(e, "Name"), version = Text(e, "Version") ?? "";
            if (IntegrationKitUtilities.FindPackage(Site, className, name, version) != null)
                throw new InvalidOperationException("Package already exists: " + name + " " + version);
            var row = new SiteRow(className);
            row["Name"] = name;
            row["Version"] = version;
            row["Description"] = (Text(e, "Description") ?? "").Trim();
            row["Manufacturer"] = Text(e, "Manufacturer") ?? "";
            row["PkgSourcePath"] = SourcePath((XmlElement)e.SelectSingleNode("PkgSourcePath"));
            row["PackageType"] = className == "SMS_DriverPackage" ? "3" : className == "SMS_BootImagePackage" ? "258" : "0";
            Site.Add(row);
            created[e.GetAttribute("ID")] = row;
            PutInFolder(e, row, row["PackageID"]);
        }

        void DeletePackage(XmlElement e)
        {
            string className = IntegrationKitUtilities.ClassOf(Text(e, "PackageType"));
            if (!DeletePackageRow(Site, IntegrationKitUtilities.FindPackage(Site, className, Text(e, "Name"), Text(e, "Version"))))
                throw new InvalidOperationException("Package not found: " + Text(e, "Name"));
        }

        void CreateProgram(XmlElement e)
        {
            string id = Text(e, "PackageID");
            if (!Site.Rows.ToArray().Any(r => r.ClassName.EndsWith("Package") && r.Get("PackageID") == id))
                throw new InvalidOperationException("Program for a package that does not exist: " + id);
            var row = new SiteRow("SMS_Program");
            foreach (string p in new[] { "ProgramName", "CommandLine", "PackageID", "Description", "WorkingDirectory" })
                row[p] = Text(e, p) ?? "";
            Site.Add(row);
        }

        /// <summary>Driver from its INF (or OEM) file: needs the file, and the DriverPackage node it names; categories are created as needed.</summary>
        void CreateDriver(XmlElement e)
        {
            bool inf = e.GetAttribute("Action") == "CreateFromInf";
            string file = Text(e, inf ? "INFFile" : "OEMFile"), dir = Text(e, "DriverPath");
            if (string.IsNullOrEmpty(dir) || !File.Exists(Path.Combine(dir, file)))
                throw new FileNotFoundException("Driver file not found", Path.Combine(dir ?? "", file));
            SiteRow package;
            string packageRef = ((XmlElement)e.SelectSingleNode("DriverPackage")).GetAttribute("PackageID");
            if (!created.TryGetValue(packageRef, out package) || package.ClassName != "SMS_DriverPackage")
                throw new InvalidOperationException("Driver package not found: " + packageRef);
            var categories = new List<string>();
            foreach (XmlElement c in e.SelectNodes("Category").OfType<XmlElement>())
            {
                string name = c.GetAttribute("CategoryName");
                SiteRow category = Site.Of("SMS_CategoryInstance").FirstOrDefault(r => string.Equals(r.Get("LocalizedCategoryInstanceName"), name, StringComparison.OrdinalIgnoreCase));
                if (category == null)
                {
                    category = new SiteRow("SMS_CategoryInstance");
                    category["CategoryInstance_UniqueID"] = "DriverCategories:" + Guid.NewGuid();
                    category["LocalizedCategoryInstanceName"] = name;
                    category["CategoryTypeName"] = "DriverCategories";
                    Site.Add(category);
                }
                categories.Add(category["CategoryInstance_UniqueID"]);
            }
            var driver = new SiteRow("SMS_Driver");
            driver["CI_ID"] = Site.NextId("CI_ID", "");
            driver["DriverINFFile"] = file;
            driver["ContentSourcePath"] = dir;
            driver["DriverType"] = inf ? "INF" : "OEM";
            driver["PackageIDs"] = package["PackageID"];
            driver["CategoryInstance_UniqueIDs"] = string.Join(",", categories);
            PutInFolder(e, driver, driver["CI_ID"]);
            Site.Add(driver);
            created[e.GetAttribute("ID")] = driver;
        }

        /// <summary>Absolute path of a PkgSourcePath element; IsRelative="true" RelativeTo="SiteUncShare" is under \\server\SMS_site.</summary>
        string SourcePath(XmlElement e)
        {
            if (e == null) return "";
            string path = e.InnerText.Trim();
            return e.GetAttribute("IsRelative") == "true" ? "\\\\" + Site.ServerName + "\\SMS_" + Site.SiteCode + "\\" + path : path;
        }

        static string Text(XmlNode node, string child) => node.SelectSingleNode(child)?.InnerText;

        void WriteLog(string file, string text) => WriteLog(LogDir, file, text);

        static void WriteLog(string dir, string file, string text)
        {
            if (string.IsNullOrEmpty(dir)) return;
            try { Directory.CreateDirectory(dir); File.AppendAllText(Path.Combine(dir, file), DateTime.Now.ToString("s") + " " + text + Environment.NewLine); }
            catch (IOException) { }
        }

        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
            foreach (string d in Directory.GetDirectories(from)) CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
        }
    }
}

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.AdminManagers { internal class NamespaceMarker { } }
namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.ManifestProcessing { internal class NamespaceMarker { } }
