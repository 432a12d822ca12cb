namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// this intilize and provides proxy server settings to KVM libray/sdk.
    /// if connection from internet then it gets set to native code
    /// if connction from private intranet then no need to set this
    /// this object is used by KVMLibSDK class native interface methods
    /// </summary>
    public class KVMLibProxy : Intel.Manageability.KVM.KVMLibSDK.ISettings
    {
        /// <summary>
        /// provides proxy host information (ip address or host name) to the 
        /// caller
        /// </summary>
        /// <returns>host ; connection gets established on this host</returns>
        public string GetHost()
        {
            // Read from saved settings on every call, so edits take effect on the next connection
            // without reinitialising.
            return Properties.Settings.Default.ProxyHost;
        }
        /// <summary>
        /// gets port number to which device/host connection gets established.
        /// </summary>
        /// <returns></returns>
        public int GetPort()
        {
            // Returned as int; KVMLibSDK narrows it to ushort, so values above 65535 wrap.
            return Properties.Settings.Default.ProxyPort;
        }
        /// <summary>
        /// proxy username
        /// </summary>
        /// <returns></returns>
        public string GetUserName()
        {
            return Properties.Settings.Default.ProxyUser;

        }
        /// <summary>
        /// proxy password in plain text.
        /// </summary>
        /// <returns></returns>
        public string GetPassword()
        {
            // Returned and passed to native code exactly as stored in settings.
            return Properties.Settings.Default.ProxyPassword;
        }
    }
}
