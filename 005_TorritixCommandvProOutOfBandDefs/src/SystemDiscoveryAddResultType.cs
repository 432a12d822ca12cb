using System;

namespace Torritix.Command.vProOutOfBand.Defs
{
	/// <summary>
	/// System Discovery Add Result Type
	/// </summary>
	public enum SystemDiscoveryAddResultType
	{
		/// <summary>
		/// Connection released
		/// </summary>
		Success,
		/// <summary>
		/// Connection released after error
		/// </summary>
		ClientConnectionError,
		/// <summary>
		/// No valid client found for scan-target.
		/// </summary>
		ClientUnavailable,
		/// <summary>
		/// Unknown error
		/// </summary>
		UnknownError
	}
}
