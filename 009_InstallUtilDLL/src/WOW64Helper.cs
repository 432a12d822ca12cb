using System;
using System.Runtime.InteropServices;

namespace InstallUtilDLL
{
	/// <summary>
	/// Gives access to the WOW64 file system redirection functions
	/// </summary>
	internal class WOW64Helper
	{
		/// <summary>
		/// Disables the file system redirection. This needs to be called in a 32 bit process
		/// </summary>
		/// <param name="ptr">The wow64 file system redirection value. Keep this parameter to be used in the <see cref="Wow64RevertWow64FsRedirection"/></param>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

		/// <summary>
		/// Reverts the file system redirection. This needs to be called in a 32 bit process
		/// </summary>
		/// <param name="ptr">The value that was received from call to the <see cref="Wow64DisableWow64FsRedirection"/></param>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);
	}
}
