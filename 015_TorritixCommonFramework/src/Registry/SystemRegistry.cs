using Microsoft.Win32;

namespace Torritix.CommonFramework.Registry
{
    /// <summary>
    /// Reads and writes registry values by key paths that start with the hive, such as
    /// HKLM\Software\Torritix, in one registry view.
    /// </summary>
    public class SystemRegistry
    {
        private readonly RegistryView _view;

        public SystemRegistry(RegistryView view)
        {
            _view = view;
        }

        /// <summary>
        /// The value, or defaultValue where the key or the value does not exist.
        /// </summary>
        public object GetRegValue(string keyPath, string valueName, object defaultValue)
        {
            string subKey;
            using (RegistryKey hive = OpenHive(keyPath, out subKey))
            using (RegistryKey key = hive.OpenSubKey(subKey))
            {
                return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
            }
        }

        /// <summary>
        /// Writes the value, creating the key where it does not exist.
        /// </summary>
        public void SetRegValue(string keyPath, string valueName, object value, RegistryValueKind kind)
        {
            string subKey;
            using (RegistryKey hive = OpenHive(keyPath, out subKey))
            using (RegistryKey key = hive.CreateSubKey(subKey))
            {
                key.SetValue(valueName, value, kind);
            }
        }

        private RegistryKey OpenHive(string keyPath, out string subKey)
        {
            int slash = keyPath.IndexOf('\\');
            string hiveName = (slash < 0 ? keyPath : keyPath.Substring(0, slash)).ToUpperInvariant();
            subKey = slash < 0 ? string.Empty : keyPath.Substring(slash + 1);
            RegistryHive hive;
            switch (hiveName)
            {
                case "HKLM":
                case "HKEY_LOCAL_MACHINE": hive = RegistryHive.LocalMachine; break;
                case "HKCU":
                case "HKEY_CURRENT_USER": hive = RegistryHive.CurrentUser; break;
                case "HKCR":
                case "HKEY_CLASSES_ROOT": hive = RegistryHive.ClassesRoot; break;
                case "HKU":
                case "HKEY_USERS": hive = RegistryHive.Users; break;
                default: throw new System.ArgumentException("Unknown registry hive: " + hiveName, "keyPath");
            }
            return RegistryKey.OpenBaseKey(hive, _view);
        }
    }
}
