using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EvvaTia;
using Torritix.Command.Warranty.DataObject;
using Torritix.CommonFramework.Utilities.XML;
using Xunit;

namespace Torritix.EvvaTia.Tests
{
    public class EvvaTiaTests
    {
        /// <summary>
        /// Starts the program, as its user would, from a copy whose .config points the warranty
        /// service at the given address, with its own home (registry, keys) and program data.
        /// </summary>
        private static string RunProgram(string home, string warrantyUrl, string input, params string[] args)
        {
            string dir = Path.Combine(home, "bin");
            Directory.CreateDirectory(dir);
            foreach (string file in new[] { "EvvaTia.exe", "libkernel32console.so", "Torritix.CommonFramework.dll", "Torritix.Command.Warranty.dll", "Torritix.Command.Warranty.DataObject.dll" })
            {
                File.Copy(file, Path.Combine(dir, file), true);
            }
            File.WriteAllText(Path.Combine(dir, "EvvaTia.exe.config"), File.ReadAllText("EvvaTia.exe.config").Replace("http://127.0.0.1:8731/services/assetservice.asmx", warrantyUrl));
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "EvvaTia.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = home
            };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["ProgramData"] = home;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process program = Process.Start(start))
            {
                program.StandardInput.Write(input);
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                Assert.True(program.WaitForExit(60000));
                return output;
            }
        }

        private static string NewHome()
        {
            string home = Path.Combine(Path.GetTempPath(), "evvatia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        /// <summary>Answers every prompt of the setup: proxy user, domain, password and server, then the database.</summary>
        private static string Setup(string home, string dataSource)
        {
            return RunProgram(home, "", "alice\nCORP\nproxy-pw\n\n" + dataSource + "\nCM_ABC\nmaybe\nno\nsccm\np@ss\n", "/setup");
        }

        [Fact]
        public void W3_Setup_AsksForTheSettingsAndSavesThemWithThePasswordsEncrypted()
        {
            string home = NewHome();
            try
            {
                string output = Setup(home, "127.0.0.1,1433");

                Assert.Contains("SCCM Database User Password: ", output);
                Assert.Contains("Invalid value! Enter either yes or no.", output);
                Assert.Contains("Configuration settings saved to the system registry", output);
                string saved = File.ReadAllText(Path.Combine(home, ".mono/registry/CurrentUser/software/torritix/warranty/values.xml"));
                foreach (string value in new[] { ">alice<", ">CORP<", ">127.0.0.1,1433<", ">CM_ABC<", ">no<", ">sccm<", "\"DatabaseEncryptedPassword\"", "\"ProxyEncryptedPassword\"" })
                {
                    Assert.Contains(value, saved);
                }
                Assert.DoesNotContain("p@ss", saved);
                Assert.DoesNotContain("proxy-pw", saved);
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void W3_Run_WritesTheReportOfTheMatchingServiceTags_OrSaysThatThereAreNone()
        {
            string home = NewHome();
            string emptyData = Path.Combine(home, "empty.sql");
            File.WriteAllLines(emptyData, File.ReadAllLines("sccm.sql").Take(3));
            SqlServerStub database = new SqlServerStub("sccm.sql", 0, "sccm", "p@ss");
            SqlServerStub emptyDatabase = new SqlServerStub(emptyData, 0, "sccm", "p@ss");
            WarrantyServiceStub warranty = new WarrantyServiceStub("assets.xml", 0, 0);
            try
            {
                Setup(home, database.DataSource);
                string report = Path.Combine(home, "report.xml");
                string output = RunProgram(home, warranty.Url, "", report);

                Assert.Contains("Elapsed time: ", output);
                WarrantyReportXml warrantyReport = XmlSerialized.Load<WarrantyReportXml>(report);
                Assert.Equal(new[] { "ABC1234", "DEF5678" }, warrantyReport.WarrantyList.Select(w => w.ServiceTag).OrderBy(t => t));
                Assert.Equal(2, warrantyReport.WarrantyList.Single(w => w.ServiceTag == "ABC1234").Entitlements.Count);

                Setup(home, emptyDatabase.DataSource);
                output = RunProgram(home, warranty.Url, "", Path.Combine(home, "none.xml"));
                Assert.Contains("No service tags were found in the database", output);
                Assert.False(File.Exists(Path.Combine(home, "none.xml")));
            }
            finally
            {
                database.Stop();
                emptyDatabase.Stop();
                warranty.Stop();
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void SettingsFile_SkipsCommentsAndBlankLines_SplitsOnTheFirstEquals_AndIsRejectedForALineWithoutIt()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "#\n# settings\n#\n\n  # indented comment\nDatabaseServer=db1\nDatabaseEncryptedPassword=a=b\nDatabaseServer=db2\n");
                var settings = ConfigurationSettings.GetConfigurationSettings(file);
                Assert.Equal(2, settings.Count);
                Assert.Equal("db2", settings["DatabaseServer"]);
                Assert.Equal("a=b", settings["DatabaseEncryptedPassword"]);

                File.AppendAllText(file, "DatabaseCatalog\n");
                Assert.Throws<Exception>(() => ConfigurationSettings.GetConfigurationSettings(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Password_IsEncryptedAndDecryptedIntoTheConnectionString()
        {
            string encrypted = StringUtilities.Encrypt("p@ss;word");
            Assert.NotEqual("p@ss;word", encrypted);

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConfigurationManagerDataProvider.GetConnectionString("db", "CM_ABC", "sccm", encrypted));
            Assert.Equal("p@ss;word", builder.Password);
            Assert.False(builder.IntegratedSecurity);
            Assert.Null(StringUtilities.Decrypt("bm90IGVuY3J5cHRlZA=="));
        }
    }
}
