using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Torritix.CommonFramework.Logging;
using Torritix.CommonFramework.Registry;

namespace Torritix.Command.vProOutOfBand.Utils.Settings
{
    /// <summary>
    /// The plugin's settings, read from the key that the installer's MigrateSettings writes. A value
    /// that is missing, blank or unreadable falls back to the installer's default.
    /// </summary>
    public static class ProgramConfigData
    {
        public const string REGISTRY_KEY_PATH = @"HKLM\SOFTWARE\Torritix\vPro AMT Plugin";
        public const string PRODUCT_NAME = "Torritix vPro AMT Plugin";

        public const string KEY_DB_CONN_STRING = "DBConnString";
        public const string KEY_IS_SBS = "isSBS";
        public const string KEY_KERBEROS = "Kerberos";
        public const string KEY_TLS = "TLS";
        public const string KEY_TASK_HISTORY_LIMIT = "TaskHistoryLimit";
        public const string KEY_LOG_LEVEL = "LogLevel";
        public const string KEY_LOG_LOCATION = "LogLocation";
        public const string KEY_LOG_FILE_NAME = "LogFileName";
        public const string KEY_LOG_FILE_SIZE = "LogSize";
        public const string KEY_PRODUCT_VERSION = "ProductVersion";
        public const string KEY_SQLCE_FILE_PATH = "SqlCeFilePath";
        public const string KEY_EXECUTION_PATH = "ExecutionPath";

        public const string SQLCE_FILE_NAME = "IntelvProOutOfBand.sdf";
        private const string LOG_LOCATION_DEFAULT = @"%ProgramData%\Torritix\AMTPlugin";
        private const string LOG_FILE_NAME_DEFAULT = "AMTPlugin.log";
        private const int LOG_FILE_SIZE_DEFAULT = 8;
        private const string MASK = "********";

        public static string DBConnString
        {
            get { return GetString(KEY_DB_CONN_STRING, string.Empty); }
            set { new SystemRegistry(RegistryView.Default).SetRegValue(REGISTRY_KEY_PATH, KEY_DB_CONN_STRING, value, RegistryValueKind.String); }
        }

        /// <summary>
        /// The SQL Server Compact file of the standalone (SBS) mode; by default beside the plugin.
        /// </summary>
        public static string SqlCeFilePath
        {
            get { return GetString(KEY_SQLCE_FILE_PATH, Path.Combine(ExecutionPath, SQLCE_FILE_NAME)); }
        }

        /// <summary>
        /// The folder of the plugin's programs (KVMView.exe); by default the folder of this assembly.
        /// </summary>
        public static string ExecutionPath
        {
            get { return GetString(KEY_EXECUTION_PATH, Path.GetDirectoryName(typeof(ProgramConfigData).Assembly.Location)); }
        }

        /// <summary>
        /// True unless the plugin was installed for SBS (isSBS 1), where it keeps its own SQL CE file.
        /// </summary>
        public static bool IsIntegrationSuite
        {
            get { return GetInt(KEY_IS_SBS, 0) == 0; }
        }

        public static bool Kerberos
        {
            get { return GetInt(KEY_KERBEROS, 0) != 0; }
        }

        public static bool TLS
        {
            get { return GetInt(KEY_TLS, 1) != 0; }
        }

        public static int TaskHistoryLimit
        {
            get { return GetInt(KEY_TASK_HISTORY_LIMIT, 100); }
        }

        public static LogLevelEnum LogLevel
        {
            get
            {
                string name = GetString(KEY_LOG_LEVEL, "Normal");
                return Log.LogLevelDict.Keys.Contains(name) ? Log.LogLevelDict[name] : LogLevelEnum.Normal;
            }
        }

        public static string LogLocation
        {
            get { return Environment.ExpandEnvironmentVariables(GetString(KEY_LOG_LOCATION, LOG_LOCATION_DEFAULT)); }
        }

        public static string LogFileName
        {
            get { return GetString(KEY_LOG_FILE_NAME, LOG_FILE_NAME_DEFAULT); }
        }

        public static int LogFileSizeInMegaBytes
        {
            get { return GetInt(KEY_LOG_FILE_SIZE, LOG_FILE_SIZE_DEFAULT); }
        }

        public static string ProductVersion
        {
            get { return GetString(KEY_PRODUCT_VERSION, string.Empty); }
        }

        /// <summary>
        /// The connection string with the value of its password keyword hidden, for logging.
        /// </summary>
        public static string MaskDatabaseConnectionString(string connectionString)
        {
            try
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                foreach (string key in builder.Keys.Cast<string>().ToList())
                {
                    if (string.Equals(key, "password", StringComparison.OrdinalIgnoreCase) || string.Equals(key, "pwd", StringComparison.OrdinalIgnoreCase))
                    {
                        builder[key] = MASK;
                    }
                }
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                // Not parseable, so no part of it can be shown safely.
                return MASK;
            }
        }

        private static object GetValue(string valueName)
        {
            try
            {
                return new SystemRegistry(RegistryView.Default).GetRegValue(REGISTRY_KEY_PATH, valueName, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetString(string valueName, string defaultValue)
        {
            string value = GetValue(valueName) as string;
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }

        private static int GetInt(string valueName, int defaultValue)
        {
            try
            {
                object value = GetValue(valueName);
                return value == null || string.IsNullOrWhiteSpace(value.ToString()) ? defaultValue : Convert.ToInt32(value);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }
    }
}
