namespace Torritix.CommandIntegrationSuite.SccmUtils {
    /// <summary>
    /// Registry setting type.
    /// </summary>
    public enum RegSettingType {
        /// <summary>
        /// Values 0 and 1 pick which registry hive a setting is read from.
        /// </summary>
        AppSetting = 0,
        UserSetting = 1,
        /// <summary>
        /// Values 2 and 3 are the plug-ins' remembered paths, in the product's key under HKEY_LOCAL_MACHINE.
        /// </summary>
        LocalMachine = 2,
        PluginEncEnabled = 3
    }
}
