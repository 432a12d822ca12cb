/*
 * Reads and writes string and DWORD registry values, either at an explicit hive and key path or at
 * one of three locations chosen by RegSettingType. The hive and key names for those locations come
 * from the project resources. The typed GetValue and SetValue overloads map the setting type to a
 * hive and key, then call the path-based overloads. Those pick the read helper or the value kind
 * from the generic type argument.
 */
using System;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Microsoft.Win32;
using Torritix.CommandIntegrationSuite.SccmUtils.Properties;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Inside this namespace the name Registry refers to this class, which is why the writes below
    /// spell out Microsoft.Win32.Registry in full.
    /// </summary>
    public static class Registry
    {
        private const string LocalMachineHive = "HKEY_LOCAL_MACHINE";

        /// <summary>
        /// Software\Torritix Inc.\TorritixCommandSuiteSCCMUtility
        /// </summary>
        private static string LocalMachineKey
        {
            // Joins three resource strings with backslashes into one key path under
            // HKEY_LOCAL_MACHINE.
            get { return string.Join(@"\", Resources.Registry_BaseVendorHive, Resources.Registry_BaseVendorKey, Resources.Registry_ProductName); }
        }

        public static T GetValue<T>(RegSettingType type, string valName, T valueNotFound)
        {
            switch (type)
            {
                case RegSettingType.AppSetting:
                    return GetValue(Resources.Registry_BaseVendorHive, Resources.Registry_BaseVendorKey, valName, valueNotFound);
                case RegSettingType.UserSetting:
                    return GetValue(Resources.Registry_UserDataHive, Resources.Registry_UserDataKey, valName, valueNotFound);
                // LocalMachine and PluginEncEnabled both resolve to the same hive and key.
                case RegSettingType.LocalMachine:
                case RegSettingType.PluginEncEnabled:
                    return GetValue(LocalMachineHive, LocalMachineKey, valName, valueNotFound);
                default:
                    throw new NotImplementedException(type.ToString() + " has not been implemented yet.");
            }
        }

        public static T GetValue<T>(string root, string keyName, string valName, T valueNotFound)
        {
            // Boxing valueNotFound lets t hold either the fallback or a value read from the
            // registry. The final cast unboxes correctly because each branch stores a value of
            // type T.
            object t = valueNotFound;
            if (typeof(T) == typeof(string))
            {
                string regString = IntegrationKitUtilities.GetSafeRegistryStringValue(root, keyName, valName);
                if (regString != null)
                {
                    t = regString;
                }
            }
            else if (typeof(T) == typeof(int))
            {
                int regInt = IntegrationKitUtilities.GetSafeRegistryDwordValue(root, keyName, valName);
                // A result of -1 counts as not found, so a stored DWORD whose value is -1 also
                // returns valueNotFound.
                if (regInt != -1)
                {
                    t = regInt;
                }
            }
            else
            {
                throw new NotImplementedException(string.Format("Data type {0} currently not supported", typeof(T)));
            }

            return (T)t;
        }

        public static void SetValue<T>(RegSettingType type, string valName, T value)
        {
            switch (type)
            {
                case RegSettingType.AppSetting:
                    SetValue(Resources.Registry_BaseVendorHive, Resources.Registry_BaseVendorKey, valName, value);
                    break;
                case RegSettingType.UserSetting:
                    SetValue(Resources.Registry_UserDataHive, Resources.Registry_UserDataKey, valName, value);
                    break;
                case RegSettingType.LocalMachine:
                case RegSettingType.PluginEncEnabled:
                    SetValue(LocalMachineHive, LocalMachineKey, valName, value);
                    break;
                default:
                    throw new NotImplementedException(type.ToString() + " has not been implemented yet.");
            }
        }

        public static void SetValue<T>(string root, string keyName, string valName, T value)
        {
            // Microsoft.Win32.Registry.SetValue needs a full path that begins with a hive name,
            // and it creates the key if it does not exist.
            string path = string.Format(@"{0}\{1}", root, keyName);

            if (typeof(T) == typeof(string))
            {
                Microsoft.Win32.Registry.SetValue(path, valName, value, RegistryValueKind.String);
            }
            else if (typeof(T) == typeof(int))
            {
                Microsoft.Win32.Registry.SetValue(path, valName, value, RegistryValueKind.DWord);
            }
            else
            {
                Microsoft.Win32.Registry.SetValue(path, valName, value, RegistryValueKind.Unknown);
            }
        }
    }
}
