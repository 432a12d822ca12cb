using System;

namespace Torritix.Command.vProOutOfBand.Defs
{
	/// <summary>
	/// Members carry no explicit values, so Two is 0 and Four is 3. Reordering them or inserting a
	/// member changes any stored or compared numeric value.
	/// </summary>
	public enum SetupFileVersionType
	{
		/// <summary>
		/// Two is the enum's zero value, so an unset field of this type reads as Two.
		/// </summary>
		Two,
		TwoDotOne,
		Three,
		Four
	}

	/// <summary>
	/// File System Type.
	/// </summary>
	public enum FileSystemType
	{
		/// <summary>
		/// File System Type Unknown
		/// </summary>
		Unknown,
		/// <summary>
		/// File System is Fat 16
		/// </summary>
		Fat16,
		/// <summary>
		/// File System is Fat 32
		/// </summary>
		Fat32,
		/// <summary>
		/// File system is Fat 32, but skip the format
		/// </summary>
		Fat32SkipDriveFormat
	}

	/// <summary>
	/// File System Format Error Codes
	/// </summary>
	public enum FormatDriveErrorType
	{
		/// <summary>
		/// Format of media was successful
		/// </summary>
		Success,
		/// <summary>
		/// Unspported file system.
		/// </summary>
		UnsupportedFileSystem,
		/// <summary>
		/// Format Drive failed, because the drive holds incompatable media 
		/// </summary>
		IncompatibleMediaInDrive,
		/// <summary>
		/// Access to the format the drive was denied.
		/// </summary>
		AccessDenied,
		/// <summary>
		/// Format drive was canceled by an external means
		/// </summary>
		CallCanceled,
		/// <summary>
		/// Format drive was told to cancel, but refused the request.
		/// </summary>
		CallCancellationRequestTooLate,
		/// <summary>
		/// Format Failed, because the volume was write protected. 
		/// </summary>
		VolumeWriteProtected,
		/// <summary>
		/// Failed to lock the volume
		/// </summary>
		VolumeLockFailed,
		/// <summary>
		/// Failed to execute a quick format of the drive
		/// </summary>
		UnableToQuickFormat,
		/// <summary>
		/// Drive experienced an I/O error while it tried to format.
		/// </summary>
		InputOutputError,
		/// <summary>
		/// Media has an invalid volume label.
		/// </summary>
		InvalidVolumeLabel,
		/// <summary>
		/// Media not found in the drive for format. 
		/// </summary>
		NoMediaInDrive,
		/// <summary>
		/// Volume too small to format.
		/// </summary>
		VolumeIsTooSmall,
		/// <summary>
		/// Volume too large to format.
		/// </summary>
		VolumeIsTooLarge,
		/// <summary>
		/// Volume is not mounted.
		/// </summary>
		VolumeIsNotMounted,
		/// <summary>
		/// Cluster size is too small, error on attempt to format
		/// </summary>
		ClusterSizeIsTooSmall,
		/// <summary>
		/// Cluster size is too large, error on attempt to format
		/// </summary>
		ClusterSizeIsTooLarge,
		/// <summary>
		/// Cluster size too large for 32 bit file system.
		/// </summary>
		ClusterSizeIsBeyond32Bits,
		/// <summary>
		/// Unknown error encountered
		/// </summary>
		UnknownError,
		/// <summary>
		/// Undefined error
		/// </summary>
		UnDefined
	}
}
