using System;
using System.IO;

namespace Torritix.Command.vProOutOfBand.Defs
{
    /// <summary>
    /// This class defines user settings
    /// </summary>
    public static class UserSettings
    {
        /// <summary>
        /// Temporary directory to download xmls
        /// </summary>
        public static string TempDownloadDirectory
        {
            get
            {
                // This is rebuilt on every read, so the path follows the current user's local
                // application data folder. The directory is not created here, so callers must
                // create it before writing to it.
                string folderPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "Torritix\\CommandIntelvProOutOfBand");

                // Temp is a subfolder under the per-application folder, so clearing it leaves the
                // other files kept there untouched.
                return Path.Combine(folderPath, "Temp");
            }
        }
    }
}
