using Microsoft.Win32;
using System;
using System.IO;
using System.Management;
using System.Reflection;


namespace InstallUtilDLL
{
    public class InstallerUtilityClass
    {
        //CONSTANTS
        const string CONFIG_MANAGER_BASE_PATH_FORMAT = "\\\\{0}\\SMS_{1}";
        const string CONFIG_MANAGER_LOCAL_SYSTEM = ".";
        const string CONFIG_MANAGER_REGISTRY_KEY_32BIT = @"SOFTWARE\Microsoft\ConfigMgr10\AdminUI\Connection";
        /// <summary>
        /// Used on any 64-bit OS, because the value is written under the 32-bit registry view
        /// there.
        /// </summary>
        const string CONFIG_MANAGER_REGISTRY_KEY_64BIT = @"SOFTWARE\Wow6432Node\Microsoft\ConfigMgr10\AdminUI\Connection";
        const string CONFIG_MANAGER_REGISTRY_VALUE = "Server";
        const string CONFIG_MANAGER_WMI_ATTRIBUTE_SITE_CODE = "sitecode";
        const string CONFIG_MANAGER_WMI_CLASS_PROVIDER_FOR_LOCAL_SITE = "ProviderForLocalSite";
        const string CONFIG_MANAGER_WMI_NAMESPACE_FORMAT = "\\\\{0}\\root\\SMS";
        const string CONFIG_MANAGER_WMI_PROVIDER_LOCATION_QUERY = "SELECT * FROM SMS_ProviderLocation";

        private Assembly asm;

        private RegistryKey BASEREGISTRYKEY = Registry.LocalMachine;

        private string RELATIVEPATHTOPKGDIR =
             Path.DirectorySeparatorChar + "OSD" + Path.DirectorySeparatorChar + "lib" + Path.DirectorySeparatorChar +
             "Packages" + Path.DirectorySeparatorChar + "Deployment" + Path.DirectorySeparatorChar + "Torritix" + Path.DirectorySeparatorChar +
             "Client" + Path.DirectorySeparatorChar + "CustomReboot";

        public InstallerUtilityClass()
        {
            asm = Assembly.GetExecutingAssembly();
        }

        private string GetSiteCode(string computerName = null)
        {
            string siteCode = string.Empty;

            // Check for a null string in case a user attempts to locally install the customizations
            if (string.IsNullOrEmpty(computerName))
            {
                computerName = CONFIG_MANAGER_LOCAL_SYSTEM;
            }

            // Query the provider because WMI on the provider does not respond when forwarding is enabled.
            string providerNameSpace = String.Format(CONFIG_MANAGER_WMI_NAMESPACE_FORMAT, computerName);
            ManagementScope providerScope = new ManagementScope(providerNameSpace);

            ObjectQuery locationQuery = new ObjectQuery(CONFIG_MANAGER_WMI_PROVIDER_LOCATION_QUERY);
            ManagementObjectSearcher locationSearcher = new ManagementObjectSearcher(providerScope, locationQuery);
            ManagementObjectCollection locationCollection = locationSearcher.Get();
            // Only the provider entry flagged for the local site supplies the code; if none is
            // flagged, the empty string is returned.
            foreach (ManagementObject location in locationCollection)
            {
                // Convert.ToInt32 turns a null property into 0, so a missing flag counts as not
                // local.
                if (Convert.ToInt32(location[CONFIG_MANAGER_WMI_CLASS_PROVIDER_FOR_LOCAL_SITE]) != 0)
                {
                    siteCode = location[CONFIG_MANAGER_WMI_ATTRIBUTE_SITE_CODE].ToString();
                    break;
                }
            }

            return siteCode;
        }

        //Get Site Server Name
        private string GetSiteServer()
        {
            string siteServer = string.Empty;
            RegistryHelper regHelper = new RegistryHelper();
            // The key is chosen by OS bitness only, not process bitness.
            string configMgrRegKey =
                Environment.Is64BitOperatingSystem ? CONFIG_MANAGER_REGISTRY_KEY_64BIT : CONFIG_MANAGER_REGISTRY_KEY_32BIT;
            siteServer = regHelper.ReadRegistry(CONFIG_MANAGER_REGISTRY_VALUE, configMgrRegKey);
            return siteServer;


        }

        //Compute base path
        private string GetOSDBasePath()
        {
            //The share holding the SCCM package files
            string baseOSDPath = string.Empty;
            string siteServer = GetSiteServer();
            // Each lookup step returns an empty string on failure, and an empty result stops the
            // path from being built.
            if (!string.IsNullOrEmpty(siteServer))
            {
                string siteCode = GetSiteCode(siteServer);
                if (!string.IsNullOrEmpty(siteCode))
                {
                    baseOSDPath = string.Format(CONFIG_MANAGER_BASE_PATH_FORMAT, siteServer, siteCode);
                }
            }
            return baseOSDPath;
        }

        /// <summary>
        /// Never throws; returns "SUCCESS" or "ERROR: " followed by the reason, so callers must
        /// check the string.
        /// </summary>
        public string ExtractAndSaveToFile()
        {

            string returnMessage = "ERROR: ";
            try
            {


                //For 14G, extract all the files to base path

                string basePath = GetOSDBasePath();
                // Either a missing registry value or no local-site provider ends up here.
                if (string.IsNullOrEmpty(basePath))
                {
                    returnMessage += "Base path to OSD directory could not be determined";
                    return returnMessage;
                }

                //compute path to the custom reboot folder
                string customRebootScriptsFolder = basePath + RELATIVEPATHTOPKGDIR;

                // The folder is created before the files are extracted so all three scripts land
                // in one place.
                FileSystemHelper.CreateDirectory(customRebootScriptsFolder);

                //extract CoreUtils.vbs
                ResourceHelpers resHelper = new ResourceHelpers();
                // Files are written in this order, and a failure stops the rest, so earlier
                // scripts may already exist when an error is returned.
                resHelper.ExtractResourceToFile(@"InstallUtilDLL.Resources.CoreUtils.vbs",
                    customRebootScriptsFolder + System.IO.Path.DirectorySeparatorChar + @"CoreUtils.vbs");

                resHelper.ExtractResourceToFile(@"InstallUtilDLL.Resources.CustomReboot.vbs",
                   customRebootScriptsFolder + System.IO.Path.DirectorySeparatorChar + @"CustomReboot.vbs");

                resHelper.ExtractResourceToFile(@"InstallUtilDLL.Resources.diskpartclean.bat",
                customRebootScriptsFolder + System.IO.Path.DirectorySeparatorChar + @"diskpartclean.bat");

                returnMessage = "SUCCESS";
            }
            catch (Exception e)
            {
                // Any exception, WMI or IO included, becomes an error message instead of
                // propagating.
                returnMessage += e.Message;
                return returnMessage;

            }
            return returnMessage;

        }

    }
}
