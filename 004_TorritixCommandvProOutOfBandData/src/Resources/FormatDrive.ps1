# Formats the volume of the given drive (e.g. E:) with the given file system (fat or fat32) and writes the
# return value of Win32_Volume's Format method (0 on success) as its only output.
param($drive, $fileSystem)
$volume = Get-WmiObject -Class Win32_Volume -Filter "DriveLetter = '$drive'"
$volume.Format($fileSystem, $true, 4096, "", $false).ReturnValue
