using System;
using WindowsInstaller;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// The ProductVersion of an installer package (.msi), read through the Windows Installer
    /// automation object.
    /// </summary>
    public class MsiInfo
    {
        public MsiInfo(string msiFile)
        {
            Installer installer = (Installer)Activator.CreateInstance(Type.GetTypeFromProgID("WindowsInstaller.Installer"));
            Database database = installer.OpenDatabase(msiFile, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly);
            View view = database.OpenView("SELECT `Value` FROM `Property` WHERE `Property` = 'ProductVersion'");
            view.Execute(null);
            VersionInfo = new Version(view.Fetch()[1]);
        }

        public Version VersionInfo { get; set; }
    }
}
