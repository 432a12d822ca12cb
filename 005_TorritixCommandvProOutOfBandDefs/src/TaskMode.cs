using Torritix.Command.vProOutOfBand.Defs.Reports;

namespace Torritix.Command.vProOutOfBand.Defs
{
	/// <summary>
	/// Defines modes used to create new task
	/// </summary>
	public enum TaskMode
	{
		/// <summary>
		/// Create
		/// </summary>
		Create,

		/// <summary>
		/// Update
		/// </summary>
		Update,

		/// <summary>
		/// Clone
		/// </summary>
		Clone
	}
}
