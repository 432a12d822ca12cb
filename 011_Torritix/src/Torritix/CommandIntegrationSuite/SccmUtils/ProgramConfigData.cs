/*
 * Reads and writes the logging settings kept as named values under one fixed registry key. When a
 * value is missing, blank or unreadable, it falls back to built-in defaults. Every property access
 * goes straight to the registry through a fresh SystemRegistry built with the shared static view,
 * so nothing is cached and a change to RegistryView affects all later reads and writes.
 * InitProgramConfigData reads each setting once and pushes it into the static Log configuration,
 * so set RegistryView before calling it.
 */
using System;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.CommonFramework.Registry;
using Microsoft.Win32;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    public class ProgramConfigData
    {
        /// <summary>
        /// Every read and write helper below shares this view. It starts as the 32-bit view and
        /// changes only through the RegistryView property.
        /// </summary>
        private static RegistryView __registryView = RegistryView.Registry32;

        public const string KEY_PRODUCT_VERSION = "ProductVersion";
        public const string KEY_LOG_LEVEL = "LogLevel";
        public const string KEY_LOG_LOCATION = "LogLocation";
        public const string KEY_LOG_FILE_NAME = "LogFileName";
        public const string KEY_LOG_FILE_SIZE = "LogSize";

        private const string COMPANY_NAME = "Torritix";
        private const string PRODUCT_NAME = "Command | Integration Suite for System Center 2012";
        private const string FULL_PRODUCT_NAME = COMPANY_NAME + " " + PRODUCT_NAME;
        private const string KEY_COMPANY_NAME = COMPANY_NAME;
        private const string REGISTRY_PRODUCT_NAME = @"CommandIntegrationSuite";
        private const string KEY_PRODUCT_NAME = @"ConfigManagerExtensions";
        private const RegistryView DEFAULT_REGISTRY_VIEW = RegistryView.Registry32;

        public const string PRODUCT_VERSION_DEFAULT = "";

        public const string LOG_LEVEL_DEFAULT = "Normal";
        /// <summary>
        /// Stored unexpanded; the LogLocation getter expands %ProgramData% when the value is read.
        /// </summary>
        private const string LOG_LOCATION_DEFAULT = "%ProgramData%\\Torritix\\CommandIntegrationSuite\\Logs";
        public const string LOG_FILE_NAME_DEFAULT = "ConfigManagerExtensions.log";
        public const int LOG_FILE_SIZE_DEFAULT = 8;

        private const string REGISTRY_KEY_PATH = @"HKLM\Software\Torritix\CommandIntegrationSuite\ConfigManagerExtensions";

        public static LogLevelEnum LogLevel
        {
            get
            {
                // Stays Normal when the stored name, or the default name, is not a key of
                // Log.LogLevelDict.
                LogLevelEnum logLevelEnum = LogLevelEnum.Normal;

                string strLogLevel = GetStringFromRegistryOrDefault(KEY_LOG_LEVEL, LOG_LEVEL_DEFAULT);

                if (Log.LogLevelDict.Keys.Contains(strLogLevel))
                {
                    logLevelEnum = Log.LogLevelDict[strLogLevel];
                }

                return logLevelEnum;
            }

            set
            {
                // Reverse lookup: writes the first dictionary key that maps to the given level. If
                // no key maps to it, nothing is written and the old registry value stays.
                foreach (string strLogLevel in Log.LogLevelDict.Keys)
                {
                    if (Log.LogLevelDict[strLogLevel] == value)
                    {
                        SetStringValueInRegistry(ProgramConfigData.KEY_LOG_LEVEL, strLogLevel);
                        break;
                    }
                }
            }
        }

        public static string LogLocation
        {
            get
            {
                string logLocation = GetStringFromRegistryOrDefault(KEY_LOG_LOCATION, LOG_LOCATION_DEFAULT);
                // Expansion happens on every read, so a path stored with environment variables
                // follows the current environment. Variables that are not defined are left as
                // written.
                return Environment.ExpandEnvironmentVariables(logLocation);
            }
            set
            {
                // Writes the value as given, without expanding any variables.
                SetStringValueInRegistry(KEY_LOG_LOCATION, value);
            }
        }

        public static string ProductVersion
        {
            get
            {
                string productVersion = GetStringFromRegistryOrDefault(KEY_PRODUCT_VERSION, PRODUCT_VERSION_DEFAULT);
                return Environment.ExpandEnvironmentVariables(productVersion);
            }
            set
            {
                SetStringValueInRegistry(KEY_PRODUCT_VERSION, value);
            }
        }

        public static string LogFileName
        {
            get
            {
                string logFileName = GetStringFromRegistryOrDefault(KEY_LOG_FILE_NAME, LOG_FILE_NAME_DEFAULT);
                return Environment.ExpandEnvironmentVariables(logFileName);
            }
            set
            {
                SetStringValueInRegistry(KEY_LOG_FILE_NAME, value);
            }
        }

        public static int LogFileSizeInMegaBytes
        {
            get
            {
                // A DWORD value comes back boxed as an int, so the cast succeeds. When the value
                // is missing, the boxed default of 8 is returned instead.
                return (int)GetObjectFromRegistryOrDefault(KEY_LOG_FILE_SIZE, LOG_FILE_SIZE_DEFAULT);
            }
            set
            {
                SetDwordValueInRegistry(KEY_LOG_FILE_SIZE, value);
            }
        }

        /// <summary>
        /// Returns defaultValue in three cases: the name is blank, the stored value is null, empty
        /// or whitespace only, or any exception is thrown. Callers therefore never receive a blank
        /// string.
        /// </summary>
        private static string GetStringFromRegistryOrDefault(string valueName, string defaultValue)
        {
            string ret = defaultValue;

            try
            {
                if (!String.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry systemRegistry = new SystemRegistry(__registryView);
                    string valueFromRegistry = systemRegistry.GetRegValue(REGISTRY_KEY_PATH, valueName, null) as string;
                    if (!String.IsNullOrWhiteSpace(valueFromRegistry))
                    {
                        ret = valueFromRegistry;
                    }
                }
            }
            catch (Exception)
            {
                ret = defaultValue;
            }

            return ret;
        }

        /// <summary>
        /// Non-null values go through Convert.ToBoolean. A value it cannot convert throws, the
        /// exception is caught, and defaultValue is returned.
        /// </summary>
        private static Boolean GetBoolFromRegistryOrDefault(string valueName, Boolean defaultValue)
        {
            Boolean ret = defaultValue;

            try
            {
                if (!String.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry systemRegistry = new SystemRegistry(__registryView);
                    object valueFromRegistry = systemRegistry.GetRegValue(REGISTRY_KEY_PATH, valueName, null);

                    if (valueFromRegistry != null)
                    {
                        ret = Convert.ToBoolean(valueFromRegistry);
                    }
                }
            }
            catch (Exception)
            {
                ret = defaultValue;
            }

            return ret;
        }
        /// <summary>
        /// Unlike the string reader, this returns any non-null value as stored, without type
        /// checks, so callers must cast it to the type they expect.
        /// </summary>
        private static Object GetObjectFromRegistryOrDefault(string valueName, Object defaultValue)
        {
            object ret = defaultValue;

            try
            {
                if (!String.IsNullOrWhiteSpace(valueName))
                {
                    SystemRegistry systemRegistry = new SystemRegistry(__registryView);
                    object valueFromRegistry = systemRegistry.GetRegValue(REGISTRY_KEY_PATH, valueName, null);

                    if (valueFromRegistry != null)
                    {
                        ret = valueFromRegistry;
                    }
                }
            }
            catch (Exception)
            {
                ret = defaultValue;
            }

            return ret;
        }

        /// <summary>
        /// Nothing here catches exceptions, so anything SetRegValue throws reaches the caller of
        /// the property setter.
        /// </summary>
        private static void SetStringValueInRegistry(string valueName, string stringValue)
        {
            SystemRegistry systemRegistry = new SystemRegistry(__registryView);
            systemRegistry.SetRegValue(REGISTRY_KEY_PATH, valueName, stringValue, RegistryValueKind.String);
        }

        private static void SetDwordValueInRegistry(string valueName, int intValue)
        {
            SystemRegistry systemRegistry = new SystemRegistry(__registryView);
            systemRegistry.SetRegValue(REGISTRY_KEY_PATH, valueName, intValue, RegistryValueKind.DWord);
        }

        public static RegistryView RegistryView
        {
            get
            {
                return ProgramConfigData.__registryView;
            }
            set
            {
                ProgramConfigData.__registryView = value;
            }
        }

        /// <summary>
        /// Copies each setting into Log in order and returns true. Any exception returns false, and
        /// the settings assigned before the failure stay in place.
        /// </summary>
        public static bool InitProgramConfigData(Boolean optionalOverrideLog)
        {
            try
            {
                //  Init Log Options
                Log.LogLevel = ProgramConfigData.LogLevel;
                Log.LogLocation = ProgramConfigData.LogLocation;
                Log.LogFileName = ProgramConfigData.LogFileName;
                Log.ProductVersion = ProgramConfigData.ProductVersion;
                // Converts megabytes to bytes: the default 8 gives 8 * 1024 * 1024 = 8,388,608.
                // From 2048 upward the product no longer fits in an int.
                Log.LogFileSize = ProgramConfigData.LogFileSizeInMegaBytes * 1024 * 1024;
                Log.ProductName = ProgramConfigData.FULL_PRODUCT_NAME;

                // The parameter only controls whether Log writes its header.
                Log.LogHeaderEnabled = optionalOverrideLog;

                return true;
            }
            catch
            {
                return false;
            }
        }
        
    }
}
