using System.IO;
using InstallUtilDLL;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.CommonFramework.Logging;
using Xunit;

namespace Torritix.OutOfBand.Tests
{
    public class ProgramConfigDataTests
    {
        [Fact]
        public void ReadsBackWhatMigrateSettingsWrote()
        {
            string folder = TestRegistry.Folder;
            File.WriteAllText(Path.Combine(folder, "settings.xml"),
                "<ProgramSettings>" +
                "<Setting><Name>TaskHistoryLimit</Name><Value>42</Value><Type>int</Type></Setting>" +
                "<Setting><Name>Kerberos</Name><Value>true</Value><Type>bool</Type></Setting>" +
                "<Setting><Name>LogLevel</Name><Value>Debug</Value><Type>string</Type></Setting>" +
                "</ProgramSettings>");
            MigrateSettings migrate = new MigrateSettings();
            migrate.MigrateDefaultSettingsForSBSPlugin("Basic");
            migrate.MigrateAllSettings(@"SOFTWARE\Torritix\vPro AMT Plugin", folder, "settings.xml", "TaskHistoryLimit, Kerberos, LogLevel", "No", "1.2.3");

            Assert.False(ProgramConfigData.IsIntegrationSuite);
            Assert.False(ProgramConfigData.TLS);
            Assert.True(ProgramConfigData.Kerberos);
            Assert.Equal(42, ProgramConfigData.TaskHistoryLimit);
            Assert.Equal(LogLevelEnum.Debug, ProgramConfigData.LogLevel);
            Assert.Equal("1.2.3", ProgramConfigData.ProductVersion);
            Assert.Equal(string.Empty, ProgramConfigData.DBConnString);
        }

        [Fact]
        public void MaskDatabaseConnectionStringHidesThePassword()
        {
            string masked = ProgramConfigData.MaskDatabaseConnectionString("Data Source=db;User ID=sa;Password=s3cret;Pwd=other");

            Assert.DoesNotContain("s3cret", masked);
            Assert.DoesNotContain("other", masked);
            Assert.Contains("data source=db", masked.ToLowerInvariant());
        }
    }
}
