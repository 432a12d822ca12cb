namespace Torritix.CommandIntegrationSuite.SccmUtils {
    /// <summary>
    /// Registry setting type.
    /// </summary>
    public enum RegSettingType {
        /// <summary>
        /// Values 0 and 1 pick which registry hive a setting is read from.
        /// </summary>
        AppSetting = 0,
        UserSetting = 1
    }
}
