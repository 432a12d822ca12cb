using System;
using System.Collections.Generic;
using System.IO;

namespace InstallUtilDLL
{
	/// <summary>
	/// Recreates a folder tree at a destination, working around WOW64 file redirection when running
	/// in a 32 bit process.
	/// </summary>
	internal class FileCopyHelper
	{
		/// <summary>
		/// This method copies the directory from the source folder to the target location.
		/// </summary>
		/// <param name="directoryInfo"></param>
		/// <param name="destDir"></param>
		private void TransferDirectories(DirectoryInfo directoryInfo, string destDir)
		{
			DirectoryInfo di;

			string destinationPath = string.Empty;

			// A destination starting with the separator (a rooted or UNC path) is skipped
			// entirely.
			if (!destDir.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				foreach (DirectoryInfo subDir in directoryInfo.GetDirectories())
				{
					destinationPath = destDir + Path.DirectorySeparatorChar + subDir.Name;
					di = new DirectoryInfo(destinationPath);
					if (!di.Exists)
					{
						// When not elevated, the rest of the subfolders at this level are
						// abandoned, but folders already created stay.
						if (PriviligesHelper.IsElevated())
						{
							if (Environment.Is64BitOperatingSystem)
							{
								//64 bit process
								if (8 == IntPtr.Size)
								{
									di.Create();
								}

								//32 bit process
								else if (4 == IntPtr.Size)
								{
									IntPtr ptr = IntPtr.Zero;
									bool isWow64Fs = WOW64Helper.Wow64DisableWow64FsRedirection(ref ptr);
									Console.WriteLine("Is Wow64Fs Redirection disabled:\t" + isWow64Fs);
									if (isWow64Fs)
									{
										di.Create();
									}
									// Redirection is reverted even when disabling failed, and ptr
									// is then still zero.
									if (!WOW64Helper.Wow64RevertWow64FsRedirection(ptr))
									{
										//if any thing fails
									}
								}
							}
							else
							{
								di.Create();
							}
						}
						else
						{
							Console.WriteLine("not elevated");
							return;
						}
					}

					// This recurses even when the folder could not be created, so copying into it
					// later may fail.
					TransferDirectories(subDir, destinationPath);
				}
			}
		}

		/// <summary>
		/// This method copies the files from the source folder to the target folder. This method also checks if
		/// the source and destination machines are windows 64 bit machines and accordingly disables and reverts 
		/// WOW64 file system redirection. 
		/// </summary>
		/// <param name="directoryInfo">source directory information</param>
		/// <param name="destDir">target directory information</param>
		private void TransferFiles(DirectoryInfo directoryInfo, string destDir)
		{
			FileInfo fi;

			string destinationPath = string.Empty;
			// Only files at this level are copied; subfolders are not entered.
			if (!destDir.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				foreach (FileInfo file in directoryInfo.GetFiles())
				{
					fi = new FileInfo(file.FullName);
					destinationPath = destDir + Path.DirectorySeparatorChar + file.Name;
					if (Environment.Is64BitOperatingSystem)
					{
						//64 bit process
						if (8 == IntPtr.Size)
						{
							// Existing destination files are overwritten.
							fi.CopyTo(destinationPath, true);
						}

						//32 bit process
						else if (4 == IntPtr.Size)
						{
							IntPtr ptr = IntPtr.Zero;
							bool isWow64Fs = WOW64Helper.Wow64DisableWow64FsRedirection(ref ptr);
							Console.WriteLine("Is Wow64Fs Redirection disabled:\t" + isWow64Fs);
							if (isWow64Fs)
							{
								fi.CopyTo(destinationPath, true);
							}

							if (!WOW64Helper.Wow64RevertWow64FsRedirection(ptr))
							{
								//if any thing fails
							}
						}
					}
					else
					{
						fi.CopyTo(destinationPath, true);
					}
				}
			}
		}
	}
}
