using Intel.Manageability.KVM;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// this object is used by KVMLibSDK(libSDK) native interface methods to 
    /// get AMT device connection information for KVM communication.
    /// </summary>
    public class KVMLibSettings: Intel.Manageability.KVM.KVMLibSDK.ISettings
    {
      
        /// <summary>
        /// provides device host information (ip address or host name) to the 
        /// caller
        /// </summary>
        /// <returns>host; connection gets established on this host</returns>
        public string GetHost()
        {
            // Read fresh on each callback so a host change in settings applies to the next
            // connection.
            return Properties.Settings.Default.Host; 
        }
        /// <summary>
        /// gets port number to which device/host connection gets established.
        /// default port number 5900(standard RFB port -RFB/VNC)
        /// </summary>
        /// <returns></returns>
        public int GetPort()
        {
            int port;
            // The order is the priority: UseRFB wins over UseTLS, and plain 16994 is used only
            // when neither flag is set.
            if (Properties.Settings.Default.UseRFB) port = (int)KVMLibSDK.AMT_PORTS.RFB;
            else if (Properties.Settings.Default.UseTLS) port = (int)KVMLibSDK.AMT_PORTS.SECURE;
            else port = (int)KVMLibSDK.AMT_PORTS.NON_SECURE;
            return port;
        }
        /// <summary>
        /// gets user name to connect to AMT device
        /// </summary>
        /// <returns></returns>
        public string GetUserName()
        {
            return Properties.Settings.Default.UserName; 
        }
        /// <summary>
        /// gets password to connect to AMT device
        /// </summary>
        /// <returns></returns>
        public string GetPassword()
        {
            // Passed to native code exactly as stored in settings.
            return Properties.Settings.Default.Password;
        }

    }
    
}
