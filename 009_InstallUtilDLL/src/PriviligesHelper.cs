using System.Security.Principal;

namespace InstallUtilDLL
{
	/// <summary>
	/// Class that can be used to obtain if a context has admin privileges
	/// </summary>
	internal class PriviligesHelper
	{
		/// <summary>
		/// Returns if the context has elevated privileges
		/// </summary>
		/// <returns><b>true</b> if current context is elevated</returns>
		public static bool IsElevated()
		{
			// IsInRole reflects the current token, so under UAC a non-elevated administrator
			// reports false here.
			WindowsIdentity identity = WindowsIdentity.GetCurrent();
			WindowsPrincipal principal = new WindowsPrincipal(identity);
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}
	}
}
