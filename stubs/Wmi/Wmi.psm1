# Stand-in for Windows' WMI in PowerShell (Get-WmiObject and Win32_Volume's Format method), which this machine
# lacks; pwsh loads it when PSModulePath names the stubs folder. A USB drive is a folder here: the volume whose
# DriveLetter is a folder's path is that folder, Format empties it and returns 0, and an absent folder is no volume.
function Get-WmiObject([string]$Class, [string]$Filter)
{
    if ($Filter -match "DriveLetter = '(.*)'" -and (Test-Path -LiteralPath $Matches[1] -PathType Container))
    {
        $volume = [pscustomobject]@{ DriveLetter = $Matches[1] }
        $volume | Add-Member ScriptMethod Format {
            param($FileSystem, $QuickFormat, $ClusterSize, $Label, $EnableCompression)
            Get-ChildItem -LiteralPath $this.DriveLetter -Force | Remove-Item -Recurse -Force
            [pscustomobject]@{ ReturnValue = 0 }
        }
        $volume
    }
}
