/*
 * Modes for Installer.OpenDatabase, matching the Windows Installer constants; they are listed out
 * of numeric order, so the explicit values must stay as written.
 */
namespace WindowsInstaller
{
    using System.Runtime.InteropServices;
    [TypeIdentifier("000c1092-0000-0000-c000-000000000046", "WindowsInstaller.MsiOpenDatabaseMode")]
    public enum MsiOpenDatabaseMode
    {
        msiOpenDatabaseModeReadOnly = 0,
        msiOpenDatabaseModeCreate = 3,
        msiOpenDatabaseModeCreateDirect = 4,
        msiOpenDatabaseModeDirect = 2,
        msiOpenDatabaseModePatchFile = 32,
        msiOpenDatabaseModeTransact = 1
    }
}
