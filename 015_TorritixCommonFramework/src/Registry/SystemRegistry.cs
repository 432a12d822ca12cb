using Microsoft.Win32;

namespace Torritix.CommonFramework.Registry
{
    /// <summary>
    /// Reads and writes registry values by key paths that start with HKLM\ or HKCU\, such as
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
            string hiveName = keyPath.Substring(0, slash + 1);
            subKey = keyPath.Substring(slash + 1);
            if (hiveName != @"HKLM\" && hiveName != @"HKCU\")
                throw new System.ArgumentException("Unknown registry hive: " + hiveName, "keyPath");
            return RegistryKey.OpenBaseKey(hiveName == @"HKLM\" ? RegistryHive.LocalMachine : RegistryHive.CurrentUser, _view);
        }
    }
}
