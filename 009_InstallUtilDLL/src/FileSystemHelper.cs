using System;
using System.IO;

namespace InstallUtilDLL
{
    class FileSystemHelper
    {
        /// <summary>
        /// Creating a directory that already exists is not an error.
        /// </summary>
        public static void CreateDirectory(string directoryPath)
        {
            // set up for WOW64 redirection if we are on a 64-bit OS
            if (Environment.Is64BitOperatingSystem)
            {
                if (8 == IntPtr.Size) //64-bit process
                {
                    Directory.CreateDirectory(directoryPath);
                }
                else if (4 == IntPtr.Size) //32-bit process on 64-bit OS
                {
                    //Temporarily turnoff wow redirections
                    IntPtr wow64Value = IntPtr.Zero;
                    bool wowStatus = WOW64Helper.Wow64DisableWow64FsRedirection(ref wow64Value);
                    // When disabling fails, the directory is silently left uncreated and the later
                    // file write fails instead.
                    if (wowStatus)
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    //Revert back to previous value
                    WOW64Helper.Wow64RevertWow64FsRedirection(wow64Value);
                }
            }
            else //32-bit or 64-bit process on 32-bit OS
            {
                Directory.CreateDirectory(directoryPath);
            }
        }
    }
}
