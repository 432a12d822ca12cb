using System;
using System.IO;

namespace InstallUtilDLL
{
	/// <summary>
	/// Finds the Program Files folders for the current OS and process bitness, falling back to the
	/// folder on the system drive.
	/// </summary>
	internal class FilePathHelper
	{
		private static string GetDefaultProgramFolderPath
		{
			get
			{
				string pfPath = string.Empty;
				string sysDir = Environment.SystemDirectory;
				string drivePath = string.Empty;

				if (!string.IsNullOrEmpty(sysDir))
				{
					drivePath = Path.GetPathRoot(sysDir);
				}

				if (Environment.Is64BitOperatingSystem)
				{
					//64 bit process
					if (8 == IntPtr.Size)
					{
						// This looks up an environment variable named after the enum value,
						// "ProgramFiles", not the special folder itself.
						pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFiles).ToString());

						if (string.IsNullOrEmpty(pfPath))
						{
							// drivePath keeps its trailing separator, e.g. "C:\" gives "C:\Program
							// Files".
							if (Directory.Exists(drivePath + @"Program Files"))
							{
								pfPath = drivePath + @"Program Files";
							}
						}
					}
					//32 bit process
					else if (4 == IntPtr.Size)
					{
						pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFilesX86).ToString());

						if (string.IsNullOrEmpty(pfPath))
						{
							if (Directory.Exists(drivePath + @"Program Files (x86)"))
							{
								pfPath = drivePath + @"Program Files (x86)";
							}
						}
					}
				}
				else
				{
					pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFiles).ToString());

					if (string.IsNullOrEmpty(pfPath))
					{
						if (Directory.Exists(drivePath + @"Program Files"))
						{
							pfPath = drivePath + @"Program Files";
						}
					}
				}

				return pfPath;
			}
		}

		private static string GetProgram_x86_FolderPath
		{
			get
			{
                string sysDir = Environment.SystemDirectory;
                string drivePath = string.Empty;

                if (!string.IsNullOrEmpty(sysDir))
                {
                    drivePath = Path.GetPathRoot(sysDir);
                }

				string pfPath = string.Empty;

				if (Environment.Is64BitOperatingSystem)
				{
					pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFilesX86).ToString());

					if (string.IsNullOrEmpty(pfPath))
					{
						if (Directory.Exists(drivePath + @"Program Files (x86)"))
						{
							pfPath = drivePath + @"Program Files (x86)";
						}
					}
				}
				else
				{
					pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFiles).ToString());

					if (string.IsNullOrEmpty(pfPath))
					{
						if (Directory.Exists(drivePath + @"Program Files"))
						{
							pfPath = drivePath + @"Program Files";
						}
					}
				}

				return pfPath;
			}
		}

		private static string GetProgram_x64_FolderPath
		{
			get
			{
                string sysDir = Environment.SystemDirectory;
                string drivePath = string.Empty;

                if (!string.IsNullOrEmpty(sysDir))
                {
                    drivePath = Path.GetPathRoot(sysDir);
                }

				string pfPath = string.Empty;

				if (Environment.Is64BitOperatingSystem)
				{
					//32 bit process
					if (4 == IntPtr.Size)
					{
						IntPtr ptr = IntPtr.Zero;
						bool isWow64Fs = WOW64Helper.Wow64DisableWow64FsRedirection(ref ptr);
						Console.WriteLine("Is Wow64Fs Redirection disabled:\t" + isWow64Fs);
						// IntPtr.Size is 4 in this branch, so only the redirection result matters
						// here.
						if (isWow64Fs || (8 == IntPtr.Size))
						{
							pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFiles).ToString());


							// In a 32 bit process the ProgramFiles variable points to the x86
							// folder, so a match falls back to the real 64 bit folder.
							if (string.IsNullOrEmpty(pfPath) || (pfPath.Equals(GetProgram_x86_FolderPath)))
							{
								if (Directory.Exists(drivePath + @"Program Files"))
								{
									pfPath = drivePath + @"Program Files";
								}
							}
						}

						if (!WOW64Helper.Wow64RevertWow64FsRedirection(ptr))
						{
							//if any thing fails
						}

					}
					//64 bit process
					else if (8 == IntPtr.Size)
					{
						pfPath = Environment.GetEnvironmentVariable((Environment.SpecialFolder.ProgramFiles).ToString());


						if (string.IsNullOrEmpty(pfPath) || (pfPath.Equals(GetProgram_x86_FolderPath)))
						{
							if (Directory.Exists(drivePath + @"Program Files"))
							{
								pfPath = drivePath + @"Program Files";
							}
						}

					}
				}

				// On a 32 bit OS no value is set and empty is returned.
				return pfPath;
			}
		}
	}
}
