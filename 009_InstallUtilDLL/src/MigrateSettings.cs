using System;
using System.IO;
using System.Xml;

namespace InstallUtilDLL
{
	/// <summary>
	/// Writes the plugin's default or migrated settings under the plugin key in HKEY_LOCAL_MACHINE.
	/// </summary>
	public class MigrateSettings
	{

		public void MigrateDefaultSettings()
		{
			string keyHive = "SOFTWARE\\Torritix\\vPro AMT Plugin";
			// The standard defaults go to the 32 bit (WOW6432) view; the SBS defaults below go to
			// the native view.
			bool migrateToWOW6432RegistryLocation = true;
			RegistryHelper registryHelper = new RegistryHelper();

			registryHelper.WriteRegistry(keyHive, "DataSourceType", "SqlServer", "string", migrateToWOW6432RegistryLocation);
			// An empty string is written, so the value exists but holds nothing.
			registryHelper.WriteRegistry(keyHive, "DBConnString", "", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "isSBS", "0", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "Kerberos", "0", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "LogLevel", "Normal", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "LogLocation", @"%ProgramData%\Torritix\AMTPlugin", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "PluginSelectionMode", "Advanced", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TaskHistoryLimit", "100", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TaskQueueRefresh", "0", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TaskSchedulingEnabled", "1", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TLS", "1", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "WindowHeight", "768", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "WindowWidth", "1024", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "WindowState", "Normal", "string", migrateToWOW6432RegistryLocation);
		}

		public void MigrateDefaultSettingsForSBSPlugin(string pluginOperationMode)
		{
			string keyHive = "SOFTWARE\\Torritix\\vPro AMT Plugin";
			bool migrateToWOW6432RegistryLocation = false;
			// Any mode except exactly "Basic" turns TLS on.
			string sbsTLSValue = pluginOperationMode == "Basic" ? "0" : "1";

			RegistryHelper registryHelper = new RegistryHelper();

			registryHelper.WriteRegistry(keyHive, "DataSourceType", "SqlCE", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "DBConnString", "", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "isSBS", "1", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "Kerberos", "0", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "LogLevel", "Normal", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "LogLocation", @"%ProgramData%\Torritix\AMTPlugin", "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "PluginSelectionMode", pluginOperationMode, "string", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TaskHistoryLimit", "100", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TaskQueueRefresh", "0", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TaskSchedulingEnabled", "1", "int", migrateToWOW6432RegistryLocation);
			registryHelper.WriteRegistry(keyHive, "TLS", sbsTLSValue, "int", migrateToWOW6432RegistryLocation);
		}

        public void MigrateAllSettings(string regKey, string xmlPath, string xmlFileName, string xmlNodeNames, string strMigrateToWOW6432RegistryLocation, string strProductVersion)
        {
			bool migrateToWOW6432RegistryLocation = strMigrateToWOW6432RegistryLocation == "Yes" ? true : false;

            try
            {
                XmlDocument xMLDoc = new XmlDocument();
                xMLDoc.XmlResolver = null;

                // The path is joined with a backslash, so xmlPath should not end with one.
                string originalSettingsXML = System.IO.File.ReadAllText(xmlPath + @"\" + xmlFileName);

                if (string.IsNullOrEmpty(originalSettingsXML))
                {
                    return;
                }

                xMLDoc.LoadXml(originalSettingsXML);

                // Names are comma separated and trimmed, e.g. "LogLevel, TLS" gives "LogLevel" and
                // "TLS". An empty entry makes the lookup fail, which ends the loop.
                string[] nodeNames = xmlNodeNames.Split(new char[] { ',' });

                foreach (string xmlNodeName in nodeNames)
                {
                    MigrateSetting(regKey, xMLDoc, xmlNodeName.Trim(), migrateToWOW6432RegistryLocation);
                }
            }
            catch
            { }
			
			{
				string keyHive = "SOFTWARE\\Torritix\\vPro AMT Plugin";
				RegistryHelper registryHelper = new RegistryHelper();
				registryHelper.WriteRegistry(keyHive, "ProductVersion", strProductVersion, "string", migrateToWOW6432RegistryLocation);
			}
        }

        private void MigrateSetting(string regKey, XmlDocument xMLDoc, string xmlNodeName, bool migrateToWOW6432RegistryLocation)
        {
            string nodeValue = GetNodeValue(xMLDoc, xmlNodeName);
            string nodeType = GetNodeType(xMLDoc, xmlNodeName);

            // Registry DWords cannot hold "true"/"false", so bools are stored as 1 or 0.
            if (string.Equals(nodeType.Trim().ToLower(), "bool"))
            {
                nodeValue = ConvertBoolToInt(nodeValue).ToString();
            }
			RegistryHelper registryHelper = new RegistryHelper();
			registryHelper.WriteRegistry(regKey, xmlNodeName, nodeValue, nodeType, migrateToWOW6432RegistryLocation);
        }

        private int ConvertBoolToInt(string boolValue)
        {
            // Only "false" becomes 0; any other text, including empty, becomes 1.
            if (string.Equals(boolValue.Trim().ToLower(), "false"))
            {
                return 0;
            }
            return 1;
        }

        private static string GetNodeValue(XmlDocument xMLDoc, string xmlNodeName)
        {
            // The name is put directly inside quotes, so a name containing an apostrophe breaks
            // the query. A missing setting returns null, and InnerText then throws.
            XmlNode node = GetXmlNode(xMLDoc, @"/ProgramSettings/Setting[Name='" + xmlNodeName + "']/Value");

            return node.InnerText;
        }

        private static string GetNodeType(XmlDocument xMLDoc, string xmlNodeName)
        {
            XmlNode node = GetXmlNode(xMLDoc, @"/ProgramSettings/Setting[Name='" + xmlNodeName + "']/Type");

            return node.InnerText;
        }

        private static XmlNode GetXmlNode(XmlDocument doc, string query)
        {
            if (doc == null)
            {
                throw new ArgumentException("invalid Parameter", "doc");
            }

            if (query == null)
            {
                throw new ArgumentException("invalid Parameter", "query");
            }

            return doc.SelectSingleNode(query);
        }


    }
}
