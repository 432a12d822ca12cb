using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Utils
{
    public static class Logging
    {
        /// <summary>
        /// Copies the plugin's log settings into Log. Returns false if a read or assignment throws.
        /// </summary>
        public static bool Setup(bool logHeaderEnabled)
        {
            try
            {
                Log.LogLevel = ProgramConfigData.LogLevel;
                Log.LogLocation = ProgramConfigData.LogLocation;
                Log.LogFileName = ProgramConfigData.LogFileName;
                Log.LogFileSize = ProgramConfigData.LogFileSizeInMegaBytes * 1024L * 1024L;
                Log.ProductVersion = ProgramConfigData.ProductVersion;
                Log.ProductName = ProgramConfigData.PRODUCT_NAME;
                Log.LogHeaderEnabled = logHeaderEnabled;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
