using Torritix.CommonFramework.Logging;
using Torritix.CommonFramework.Registry;
using System;
using System.Linq;
using Microsoft.Win32;

namespace EvvaTia
{
    /// <summary>
    /// Responsible for managing the configuration data for the program.
    /// </summary>
    public static class ProgramConfigData
    {
        /// <summary>
        /// Name of the company that makes this product.
        /// </summary>
        private const string COMPANY_NAME = "Torritix";

        /// <summary>
        /// Name of the product.
        /// </summary>
        private const string PRODUCT_NAME = "Command | Integration Suite for System Center 2012 - Warranty";

        /// <summary>
        /// This is the name of the root key to be used for the registry.
        /// </summary>
        public const string SYSTEM_REGISTRY_KEY_PATH = "HKLM\\Software\\Torritix\\Warranty";
        /// <summary>
        /// Per-user root key, not used by any accessor in this class; every property below reads
        /// and writes the machine-wide key.
        /// </summary>
        public const string USER_REGISTRY_KEY_PATH = "HKCU\\Software\\Torritix\\Warranty";

        /// <summary>
        /// Name of the product with the company name.
        /// </summary>
        private const string FULL_PRODUCT_NAME = COMPANY_NAME + " " + PRODUCT_NAME;


        /// <summary>
        /// Path to the program data storage directory.
        /// </summary>
        private const string PROGRAM_DATA_PATH = "%ProgramData%\\" + COMPANY_NAME + "\\" + "CommandIntegrationSuite";


        /// <summary>
        /// Name of the key value that stores the desired log level.
        /// </summary>
        private const string REGISTRY_VALUE_LOG_LEVEL = "LogLevel";

        /// <summary>
        /// Name of the key value that stores the desired log location.
        /// </summary>
        private const string REGISTRY_VALUE_LOG_LOCATION = "LogLocation";

        /// <summary>
        /// Name of the key value that stores the desired log file name.
        /// </summary>
        private const string REGISTRY_VALUE_LOG_FILE_NAME = "LogFileName";

        /// <summary>
        /// Name of the key value that stores the maximum log file size in bytes.
        /// </summary>
        private const string REGISTRY_VALUE_LOG_FILE_SIZE = "LogFileSize";

        /// <summary>
        /// Name of the key value that stores the product version string.
        /// </summary>
        private const string REGISTRY_VALUE_PRODUCT_VERSION = "ProductVersion";

        /// <summary>
        /// Default value for the log location.
        /// </summary>
        private const string DEFAULT_LOG_LOCATION = PROGRAM_DATA_PATH + "\\Logs";

        /// <summary>
        /// Default value for the product version string.
        /// </summary>
        private const string DEFAULT_PRODUCT_VERSION = "";

        /// <summary>
        /// Default value for the log file name.
        /// </summary>
        private const string DEFAULT_LOG_FILE_NAME = "warranty.log";

        /// <summary>
        /// Default log level, in string form.
        /// </summary>
        private const string DEFAULT_LOG_LEVEL_STRING = "Normal";

        /// <summary>
        /// Default log level.
        /// </summary>
        private const LogLevelEnum DEFAULT_LOG_LEVEL = LogLevelEnum.Normal;

        /// <summary>
        /// Default log file size in bytes.
        /// </summary>
        private const long DEFAULT_LOG_FILE_SIZE = 8388608;

        /// <summary>
        /// Default registry view for 64/32-bit systems.
        /// </summary>
        private const RegistryView DEFAULT_REGISTRY_VIEW = RegistryView.Registry64;

        /// <summary>
        /// Field that backs the RegistryView property.
        /// </summary>
        private static RegistryView __registryView = DEFAULT_REGISTRY_VIEW;


        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        public static LogLevelEnum LogLevel
        {
            // Reads the level by its string name; a value that is missing, blank, unreadable or
            // not a key of Log.LogLevelDict falls back to Normal rather than throwing.
            get
            {
                LogLevelEnum retVal = LogLevelEnum.Normal;    // Default value.
                string logLevelString = GetStringFromRegistryOrDefault(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_LEVEL, DEFAULT_LOG_LEVEL_STRING);

                // Matching is by the exact dictionary key, so a stored name that differs only in
                // letter case may not match and falls back to Normal.
                if (Log.LogLevelDict.Keys.Contains(logLevelString))
                {
                    retVal = Log.LogLevelDict[logLevelString];
                }

                return retVal;
            }
            set
            {
                // Writes the first dictionary name that maps to the value; if none maps to it,
                // nothing is written and the stored level is left unchanged.
                foreach (string logLevelString in Log.LogLevelDict.Keys)
                {
                    if (Log.LogLevelDict[logLevelString] == value)
                    {
                        SetStringValueInRegistry(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_LEVEL, logLevelString);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the log file location.
        /// </summary>
        public static string LogLocation
        {
            // A stored value may hold environment variables, so the default
            // "%ProgramData%\...\Logs" becomes a real path only after expansion here.
            get
            {
                // Get the log location, but don't forget to expand any variables it may have.
                string logLocation = GetStringFromRegistryOrDefault(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_LOCATION, DEFAULT_LOG_LOCATION);
                return Environment.ExpandEnvironmentVariables(logLocation);
            }
            // Stored unexpanded, so a path written with variables stays portable and is expanded
            // on each read.
            set
            {
                SetStringValueInRegistry(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_LOCATION, value);
            }
        }


        /// <summary>
        /// Gets or sets the log file name.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                return GetStringFromRegistryOrDefault(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_FILE_NAME, DEFAULT_LOG_FILE_NAME);
            }
            set
            {
                SetStringValueInRegistry(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_FILE_NAME, value);
            }
        }


        /// <summary>
        /// Gets or sets the maximum log file size in bytes.
        /// </summary>
        public static long LogFileSize
        {
            // Stored as a string value rather than a DWORD, so the full long range fits; the
            // default is 8388608 bytes, which is 8 * 1024 * 1024, or 8 MB.
            get
            {
                string logFileSizeString = GetStringFromRegistryOrDefault(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_FILE_SIZE, DEFAULT_LOG_FILE_SIZE.ToString());
                // Not inside the fallback: a stored value that is not a valid Int64 makes this
                // getter throw FormatException or OverflowException.
                return Convert.ToInt64(logFileSizeString);
            }
            set
            {
                SetStringValueInRegistry(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_LOG_FILE_SIZE, value.ToString());
            }
        }


        /// <summary>
        /// Gets or sets the version of the product (major.minor.build.revision).
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                // An empty default, so an unset version reads as "" and never as null.
                return GetStringFromRegistryOrDefault(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_PRODUCT_VERSION, DEFAULT_PRODUCT_VERSION);
            }
            set
            {
                SetStringValueInRegistry(SYSTEM_REGISTRY_KEY_PATH, REGISTRY_VALUE_PRODUCT_VERSION, value);
            }
        }


        /// <summary>
        /// Property to get the product name.
        /// </summary>
        public static string ProductName
        {
            get { return FULL_PRODUCT_NAME; }
        }


        /// <summary>
        /// Gets or sets the registry view that is to be used when accessing the registry.
        /// </summary>
        public static RegistryView RegistryView
        {
            get { return __registryView; }
            // Every later registry read and write opens the view chosen here; the default is the
            // 64-bit view.
            set { __registryView = value; }
        }


        /// <summary>
        /// Returns the default when the value name is blank, when the value is missing or blank,
        /// when it is not a string, or when reading throws; it never lets an exception escape.
        /// </summary>
        public static string GetStringFromRegistryOrDefault(string registryKeyPath, string valueName, string defaultValue)
        {
            string retVal = defaultValue;

            try
            {
                if (!string.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry sysReg = new SystemRegistry(__registryView);
                    // "as string" turns a non-string value such as a DWORD into null, which then
                    // takes the default.
                    string stringValue = sysReg.GetRegValue(registryKeyPath, valueName, null) as string;

                    if (!string.IsNullOrWhiteSpace(stringValue))
                    {
                        retVal = stringValue;
                    }
                }
            }
            catch (Exception)
            {
                retVal = defaultValue;
            }

            return retVal;
        }


        /// <summary>
        /// Uses the default when the value is missing or cannot be converted; for a numeric DWORD,
        /// Convert.ToBoolean yields true for any non-zero number.
        /// </summary>
        public static bool GetBoolFromRegistryOrDefault(string registryKeyPath, string valueName, bool defaultValue)
        {
            bool retVal = defaultValue;

            try
            {
                if (!string.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry sysReg = new SystemRegistry(__registryView);
                    object regVal = sysReg.GetRegValue(registryKeyPath, valueName, null);

                    if (regVal != null)
                    {
                        retVal = Convert.ToBoolean(regVal);
                    }
                }
            }
            catch (Exception)
            {
                retVal = defaultValue;
            }

            return retVal;
        }


        /// <summary>
        /// Returns the raw stored object with no type check, so callers must cast it themselves;
        /// any read failure gives the default.
        /// </summary>
        public static object GetObjectFromRegistryOrDefault(string registryKeyPath, string valueName, object defaultValue)
        {
            object retVal = defaultValue;

            try
            {
                if (!string.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry sysReg = new SystemRegistry(__registryView);
                    object regVal = sysReg.GetRegValue(registryKeyPath, valueName, null);

                    if (regVal != null)
                    {
                        retVal = regVal;
                    }
                }
            }
            catch (Exception)
            {
                retVal = defaultValue;
            }

            return retVal;
        }


        /// <summary>
        /// Unlike the getters there is no catch here, so access or argument errors reach the
        /// caller.
        /// </summary>
        public static void SetStringValueInRegistry(string registryKeyPath, string valueName, string stringValue)
        {
            SystemRegistry sysReg = new SystemRegistry(__registryView);
            sysReg.SetRegValue(registryKeyPath, valueName, stringValue, RegistryValueKind.String);
        }


        /// <summary>
        /// Stored as a REG_DWORD; no exceptions are caught.
        /// </summary>
        public static void SetDwordValueInRegistry(string registryKeyPath, string valueName, int intValue)
        {
            SystemRegistry sysReg = new SystemRegistry(__registryView);
            sysReg.SetRegValue(registryKeyPath, valueName, intValue, RegistryValueKind.DWord);
        }
    }
}
