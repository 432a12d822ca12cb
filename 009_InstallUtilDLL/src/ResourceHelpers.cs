using System;
using System.Reflection;
using System.IO;

namespace InstallUtilDLL
{
    class ResourceHelpers
    {
        /// <summary>
        /// Returns the first manifest resource whose name ends with resName, or null when none
        /// matches; with several matches, manifest order decides which one wins.
        /// </summary>
        private string GetResourceFullName(string resName)
        {
            string resourceFullName = null;
            string[] resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            foreach (string resource in resources)
            {
                if (resource.EndsWith(resName))
                {
                    resourceFullName = resource;
                    break;
                }
            }
            return resourceFullName;
        }

        public void ExtractResourceToFile(string resourceFileName, string destinationFileName)
        {
            //Creates destination directories (if not present)
            FileSystemHelper.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destinationFileName)));

            //Extract the resource
            string resourceFullName = GetResourceFullName(resourceFileName);
            // A null here means the embedded script is absent, so this aborts before any file is
            // created.
            if (resourceFullName == null)
            {
                throw new Exception("Can not find " + resourceFileName + " resource in container file");
            }
            Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceFullName);

            // Writing is split by OS and process bitness because a 32-bit process on 64-bit
            // Windows has its file-system paths redirected unless that is turned off.
            if (Environment.Is64BitOperatingSystem)
            {
                if (8 == IntPtr.Size) //64-bit process
                {
                    FileStream outputFileStream = new FileStream(destinationFileName, System.IO.FileMode.Create);
                    int bufferSize = 1024;
                    byte[] buffer = new byte[bufferSize];
                    int bytesRead;
                    do
                    {
                        // Read returns 0 only at end of stream; that final zero-length Write is
                        // harmless and ends the loop.
                        bytesRead = resourceStream.Read(buffer, 0, bufferSize);
                        outputFileStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead != 0);

                    // Close flushes the data; an exception thrown mid-copy leaves the stream open
                    // and the file partly written.
                    outputFileStream.Close();
                }
                else if (4 == IntPtr.Size) //32-bit process on 64-bit OS
                {
                    IntPtr wow64Value = IntPtr.Zero;
                    bool wowStatus = WOW64Helper.Wow64DisableWow64FsRedirection(ref wow64Value);
                    // If redirection cannot be disabled, no file is written and no error is
                    // raised, so the caller still reports success.
                    if (wowStatus)
                    {
                        FileStream outputFileStream = new FileStream(destinationFileName, System.IO.FileMode.Create);
                        int bufferSize = 1024;
                        byte[] buffer = new byte[bufferSize];
                        int bytesRead;
                        do
                        {
                            bytesRead = resourceStream.Read(buffer, 0, bufferSize);
                            outputFileStream.Write(buffer, 0, bytesRead);
                        } while (bytesRead != 0);

                        outputFileStream.Close();
                    }
                    // Runs whether or not disabling succeeded, so the process gets its previous
                    // redirection state back.
                    WOW64Helper.Wow64RevertWow64FsRedirection(wow64Value);
                }
            }
            else //32-bit or 64-bit process on 32-bit OS
            {
                FileStream outputFileStream = new FileStream(destinationFileName, System.IO.FileMode.Create);
                int bufferSize = 1024;
                byte[] buffer = new byte[bufferSize];
                int bytesRead;
                do
                {
                    bytesRead = resourceStream.Read(buffer, 0, bufferSize);
                    outputFileStream.Write(buffer, 0, bytesRead);
                } while (bytesRead != 0);

                outputFileStream.Close();
            }
        }
    }
}
