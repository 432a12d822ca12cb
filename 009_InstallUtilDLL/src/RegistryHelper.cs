using System;
using Microsoft.Win32;

namespace InstallUtilDLL
{
	/// <summary>
	/// Reads and writes values under HKEY_LOCAL_MACHINE, choosing the 32 or 64 bit view from the OS
	/// and process bitness; writing needs administrator rights.
	/// </summary>
	public class RegistryHelper
	{
		/// <summary>
		/// Reads values from window 64 bit registry
		/// </summary>
		/// <param name="hive"></param>
		/// <param name="subKey"></param>
		/// <param name="keyName"></param>
		/// <returns></returns>
		private string ReadReg64(RegistryHive hive, string subKey, string keyName)
		{
			string value = string.Empty;
			RegistryKey localMachineHive = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
			RegistryKey subkeyLocalMachine = localMachineHive.OpenSubKey(subKey);

			if (subkeyLocalMachine != null)
			{
				try
				{
					// A non-string value fails the cast and empty is returned.
					value = (string)subkeyLocalMachine.GetValue(keyName);
				}
				catch (Exception) { }
			}

			return value;
		}

		/// <summary>
		/// Reads value from window 32 bit registry
		/// </summary>
		/// <param name="hive"></param>
		/// <param name="subKey"></param>
		/// <param name="keyName"></param>
		/// <returns></returns>
		private string ReadReg32(RegistryHive hive, string subKey, string keyName)
		{
			string value = string.Empty;
			RegistryKey localMachineHive = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
			RegistryKey subkeyLocalMachine = localMachineHive.OpenSubKey(subKey);

			if (subkeyLocalMachine != null)
			{
				try
				{
					value = (string)subkeyLocalMachine.GetValue(keyName);
				}
				catch (Exception) { }
			}

			return value;
		}

		/// <summary>
		/// Reads value from window registry
		/// </summary>
		/// <param name="KeyName"></param>
		/// <param name="subKey"></param>
		/// <returns></returns>
		public string ReadRegistry(string KeyName, string subKey)
		{
			string registryValue = string.Empty;

			if (Environment.Is64BitOperatingSystem)
			{
				//64 bit process
				if (8 == IntPtr.Size)
				{
					registryValue = ReadReg64(RegistryHive.LocalMachine, subKey, KeyName);
				}
				//32 bit process
				else if (4 == IntPtr.Size)
				{
					IntPtr ptr = IntPtr.Zero;
					// The 64 bit view is reached through RegistryView, not through file
					// redirection. If disabling redirection fails, nothing is read and empty is
					// returned.
					bool isWow64Fs = WOW64Helper.Wow64DisableWow64FsRedirection(ref ptr);

					if (isWow64Fs)
					{
						registryValue = ReadReg64(RegistryHive.LocalMachine, subKey, KeyName);
						if (!WOW64Helper.Wow64RevertWow64FsRedirection(ptr))
						{
							//if any thing fails
						}
					}
				}
			}
			else
			{
				// On a 32 bit OS only the 32 bit view exists.
				registryValue = ReadReg32(RegistryHive.LocalMachine, subKey, KeyName);
			}
			return registryValue;
		}

		private void WriteReg64(RegistryHive hive, string valueName, string keyPath, RegistryValueKind keyType, string registryKeyValue)
		{
			RegistryKey localMachineHive = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
			RegistryKey subkeyLocalMachine = localMachineHive.OpenSubKey(keyPath, true);
			if (subkeyLocalMachine != null)
			{
				// A DWord value is given as a string here, e.g. "768"; SetValue converts it and
				// throws if it cannot be converted to an int.
				subkeyLocalMachine.SetValue(valueName.Trim(), registryKeyValue, keyType);
			}
			else
			{
				RegistryKey orgKey = localMachineHive.CreateSubKey(keyPath);

				orgKey.SetValue(valueName.Trim(), registryKeyValue, keyType);
			}
		}

		private void WriteReg32(RegistryHive hive, string valueName, string keyPath, RegistryValueKind keyType, string registryKeyValue)
		{
			RegistryKey localMachineHive = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
			RegistryKey subkeyLocalMachine = localMachineHive.OpenSubKey(keyPath, true);

			if (subkeyLocalMachine != null)
			{
				subkeyLocalMachine.SetValue(valueName.Trim(), registryKeyValue, keyType);
			}
			else
			{
				RegistryKey orgKey = localMachineHive.CreateSubKey(keyPath);

				orgKey.SetValue(valueName.Trim(), registryKeyValue, keyType);
			}
		}

		public void WriteRegistry(string KeyName, string subKey, string registryKeyValue, string dataType, bool writeToWOW6432Registry)
		{
			RegistryValueKind keyType = GetKeyType(dataType);

			if (Environment.Is64BitOperatingSystem)
			{
				//64 bit process
				if (8 == IntPtr.Size)
				{
					// In a 64 bit process the 32 bit view is the WOW6432Node branch.
					if (writeToWOW6432Registry)
					{
						WriteReg32(RegistryHive.LocalMachine, subKey, KeyName, keyType, registryKeyValue);
					}
						

					else
					{
						WriteReg64(RegistryHive.LocalMachine, subKey, KeyName, keyType, registryKeyValue);
					}
				}

				//32 bit process
				else if (4 == IntPtr.Size)
				{
					if (writeToWOW6432Registry)
					{
						WriteReg32(RegistryHive.LocalMachine, subKey, KeyName, keyType, registryKeyValue); 
                        return;
					}
					IntPtr ptr = IntPtr.Zero;
					// If disabling redirection fails, the write is skipped without any error.
					bool isWow64Fs = WOW64Helper.Wow64DisableWow64FsRedirection(ref ptr);

					if (isWow64Fs)
					{
						WriteReg64(RegistryHive.LocalMachine, subKey, KeyName, keyType, registryKeyValue); 
						if (!WOW64Helper.Wow64RevertWow64FsRedirection(ptr))
						{
							//if any thing fails
						}
					}
				}
			}
			else
			{
				WriteReg32(RegistryHive.LocalMachine, subKey, KeyName, keyType, registryKeyValue);
			}
		}

		private RegistryValueKind GetKeyType(string dataType)
		{
			// "double" maps to DWord, so a fractional value such as "1.5" will fail when written
			// as a 32 bit integer.
			if (String.Equals(dataType.ToLower(), "int") ||
				 String.Equals(dataType.ToLower(), "double") ||
				 String.Equals(dataType.ToLower(), "bool"))
			{
				return RegistryValueKind.DWord;
			}

			return RegistryValueKind.String;
		}

		/// <summary>
		/// Deletes specified sub key from Windows 32 bit Registry
		/// </summary>
		/// <param name="subKeyName"></param>
		private void DeleteRegistrySubKey32(RegistryHive hive, string subKeyName)
		{
			RegistryKey localMachineHive = RegistryKey.OpenBaseKey(hive, RegistryView.Registry32);
			// Passing false means a missing key is ignored rather than throwing.
			localMachineHive.DeleteSubKeyTree(subKeyName, false);
		}

		/// <summary>
		/// Deletes specified sub key from Windows 64 bit Registry
		/// </summary>
		/// <param name="subKeyName"></param>
		private void DeleteRegistrySubKey64(RegistryHive hive, string subKeyName)
		{
			RegistryKey localMachineHive = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64);
			localMachineHive.DeleteSubKeyTree(subKeyName, false);
		}

		/// <summary>
		/// Deletes specified sub key from the windows registry, the method checks whether the specifed
		/// subkey is in WOW6432 or windows 64 bit registry and removes that subkey from the registry
		/// </summary>
		/// <param name="subKey"></param>
		public void DeleteRegistrySubKey(string subKey, string isKeyInWOW6432Registry)
		{
			// Only the exact string "Yes" selects the WOW6432 branch.
			bool keyInWOW6432Registry = isKeyInWOW6432Registry == "Yes" ? true : false;

			if (Environment.Is64BitOperatingSystem)
			{
				//64 bit process
				if (8 == IntPtr.Size)
				{
					if (keyInWOW6432Registry)
					{
						DeleteRegistrySubKey32(RegistryHive.LocalMachine, subKey);
					}
					else
					{
						DeleteRegistrySubKey64(RegistryHive.LocalMachine, subKey);
					}

				}

				//32 bit process
				else if (4 == IntPtr.Size)
				{
					if (keyInWOW6432Registry)
					{
						DeleteRegistrySubKey32(RegistryHive.LocalMachine, subKey);
					}
					else
					{
						IntPtr ptr = IntPtr.Zero;
						bool isWow64Fs = WOW64Helper.Wow64DisableWow64FsRedirection(ref ptr);

						if (isWow64Fs)
						{
							DeleteRegistrySubKey64(RegistryHive.LocalMachine, subKey);
							WOW64Helper.Wow64RevertWow64FsRedirection(ptr);
						}
					}
				}
			}
			else
			{
				DeleteRegistrySubKey32(RegistryHive.LocalMachine, subKey);
			}
		}

        /// <summary>
        /// Deletes all subkeys, removes the node specified by the mainKey
        /// </summary>
        /// <param name="mainKey">root node</param>
        /// <param name="subKey">will delete all subkeys</param>
		public void DeleteRegistryAllKeys(string mainKey, string subKey, string isKeyInWOW6432Registry)
        {
			// The subkey tree goes first, because DeleteSubKey below throws if the main key still
			// has child keys. That error is swallowed.
			DeleteRegistrySubKey(subKey, isKeyInWOW6432Registry);
            try
            {
                // The main key is always deleted from the 32 bit view, whatever
                // isKeyInWOW6432Registry says.
                RegistryKey localMachineHive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                localMachineHive.DeleteSubKey(mainKey, false);
            }
            catch { }
        }
	}
}
