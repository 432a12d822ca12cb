using System;
using System.IO;
using System.Linq;
using System.Xml;
using InstallUtilDLL;
using Microsoft.Win32;
using Torritix.CommonFramework.Registry;
using Xunit;

namespace Torritix.Framework.Tests
{
    public class ApplyPatchXmlTests
    {
        static string Doc(params string[] settings) { return "<ProgramSettings>" + string.Concat(settings) + "</ProgramSettings>"; }
        static string S(string name, string value) { return "<Setting><Name>" + name + "</Name><Value>" + value + "</Value></Setting>"; }

        /// <summary>Runs PatchUp as the installer does; returns PatchUp's result and the value of each setting afterwards.</summary>
        static Tuple<bool, Func<string, string>> PatchUp(string upgrade, string currentVersion, string shipped, string installed, params string[] patches)
        {
            string root = Path.Combine(Path.GetTempPath(), "fwtests-patch-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(root, "source"), target = Path.Combine(root, "target");
            Directory.CreateDirectory(Path.Combine(source, "patches"));
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(source, "Settings.xml"), shipped);
            if (installed != null) File.WriteAllText(Path.Combine(target, "Settings.xml"), installed);
            for (int i = 0; i < patches.Length; i += 2)
                File.WriteAllText(Path.Combine(source, "patches", "Settings_Upgrade_" + patches[i] + ".xml"), patches[i + 1]);
            bool result = new ApplyPatchXML().PatchUp("Settings.xml", target, source, upgrade, currentVersion);
            var doc = new XmlDocument();
            doc.Load(Path.Combine(target, "Settings.xml"));
            Directory.Delete(root, true);
            return Tuple.Create<bool, Func<string, string>>(result,
                name => doc.SelectSingleNode("/ProgramSettings/Setting[Name='" + name + "']/Value")?.InnerText);
        }

        [Fact]
        public void I1_FreshInstall_PatchesShippedFileIntoTarget()
        {
            var r = PatchUp("No", "1.0", Doc(S("LogLevel", "Normal")), null, "1.1_Add", Doc(S("TLS", "1")));
            Assert.True(r.Item1);
            Assert.Equal("Normal", r.Item2("LogLevel"));
            Assert.Equal("1", r.Item2("TLS"));
        }

        [Fact]
        public void Upgrade_AppliesOnlyNewerPatches_InVersionOrder()
        {
            var r = PatchUp("Yes", "1.2", Doc(S("Limit", "100")), Doc(S("Limit", "100")),
                "1.10_Change", Doc(S("Limit", "300")), "1.9_Change", Doc(S("Limit", "200")),
                "1.2_Add", Doc(S("Old", "x")));
            Assert.True(r.Item1);
            Assert.Equal("300", r.Item2("Limit"));
            Assert.Null(r.Item2("Old"));
        }

        [Theory]
        [InlineData("Add", "user", "1")]
        [InlineData("Change", "patch", "1")]
        [InlineData("Remove", null, null)]
        public void Upgrade_PatchAction_DecidesMatchedAndNewSettings(string action, string expectedMatched, string expectedNew)
        {
            var r = PatchUp("Yes", "1.0", Doc(S("Mode", "shipped"), S("Keep", "k")), Doc(S("Mode", "user"), S("Keep", "k")),
                "2.0_" + action, Doc(S("Mode", "patch"), S("New", "1")));
            Assert.True(r.Item1);
            Assert.Equal(expectedMatched, r.Item2("Mode"));
            Assert.Equal(expectedNew, r.Item2("New"));
            Assert.Equal("k", r.Item2("Keep"));
        }

        [Fact]
        public void PatchUp_WithoutPatchFiles_ReturnsFalseAndLeavesTarget()
        {
            var r = PatchUp("Yes", "1.0", Doc(S("Mode", "shipped")), Doc(S("Mode", "user")));
            Assert.False(r.Item1);
            Assert.Equal("user", r.Item2("Mode"));
        }
    }

    /// <summary>
    /// Runs on a registry of its own (MONO_REGISTRY_PATH, set before the first registry access of
    /// this process), so that other test runs that use the plug-in key are not disturbed.
    /// </summary>
    public class RegistryTests
    {
        const string PluginKey = @"SOFTWARE\Torritix\vPro AMT Plugin";
        const string TestKey = @"SOFTWARE\Torritix\FrameworkTests";

        static RegistryTests()
        {
            string store = Path.Combine(Path.GetTempPath(), "Torritix.Framework.Tests.registry");
            if (Directory.Exists(store)) Directory.Delete(store, true);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", store);
        }

        static object Value(string key, string name)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key)) return k?.GetValue(name);
        }

        static RegistryValueKind Kind(string key, string name)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key)) return k.GetValueKind(name);
        }

        [Fact]
        public void I2_MigrateSettings_DefaultsAndOldXmlSettingsIntoRegistry()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fwtests-migrate-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Settings.xml"),
                "<ProgramSettings><Setting><Name>LogLevel</Name><Value>Verbose</Value><Type>string</Type></Setting>" +
                "<Setting><Name>TLS</Name><Value>False</Value><Type>bool</Type></Setting>" +
                "<Setting><Name>Kerberos</Name><Value>true</Value><Type>Bool</Type></Setting>" +
                "<Setting><Name>TaskHistoryLimit</Name><Value>250</Value><Type>int</Type></Setting></ProgramSettings>");
            try
            {
                var migrate = new MigrateSettings();
                migrate.MigrateDefaultSettings();
                Assert.Equal("SqlServer", Value(PluginKey, "DataSourceType"));
                Assert.Equal(768, Value(PluginKey, "WindowHeight"));

                migrate.MigrateAllSettings(TestKey + @"\Migrated", dir, "Settings.xml", "LogLevel, TLS,Kerberos, TaskHistoryLimit", "Yes", "4.2.0");
                Assert.Equal("Verbose", Value(TestKey + @"\Migrated", "LogLevel"));
                Assert.Equal(0, Value(TestKey + @"\Migrated", "TLS"));
                Assert.Equal(1, Value(TestKey + @"\Migrated", "Kerberos"));
                Assert.Equal(250, Value(TestKey + @"\Migrated", "TaskHistoryLimit"));
                Assert.Equal("4.2.0", Value(PluginKey, "ProductVersion"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void I3_RegistryHelper_WriteReadAndDeleteKeys()
        {
            var helper = new RegistryHelper();
            helper.WriteRegistry(TestKey + @"\Main\Sub", "Server", "site1", "string", true);
            helper.WriteRegistry(TestKey + @"\Main", "Server", "site0", "string", false);
            Assert.Equal("site1", helper.ReadRegistry("Server", TestKey + @"\Main\Sub"));

            helper.DeleteRegistrySubKey(TestKey + @"\Main\Sub", "No");
            Assert.Equal("", helper.ReadRegistry("Server", TestKey + @"\Main\Sub"));
            Assert.Equal("site0", helper.ReadRegistry("Server", TestKey + @"\Main"));

            helper.WriteRegistry(TestKey + @"\Main\Sub", "Server", "site1", "string", true);
            helper.DeleteRegistryAllKeys(TestKey + @"\Main", TestKey + @"\Main\Sub", "Yes");
            Assert.Null(Registry.LocalMachine.OpenSubKey(TestKey + @"\Main"));
        }

        [Fact]
        public void I4_ExtractAndSaveToFile_CopiesScriptsToTheSiteServersShare()
        {
            string site = Path.Combine(Path.GetTempPath(), "fwtests-site.xml"), share = "/tmp/SMS_I4T";
            File.WriteAllText(site, "<Site ServerName='tmp' SiteCode='I4T'><SMS_ProviderLocation Machine='tmp' SiteCode='I4T' ProviderForLocalSite='true' /></Site>");
            Environment.SetEnvironmentVariable("SMS_SITE_FILE", site);
            Assert.Equal("ERROR: Base path to OSD directory could not be determined", new InstallerUtilityClass().ExtractAndSaveToFile());

            new RegistryHelper().WriteRegistry(@"SOFTWARE\Wow6432Node\Microsoft\ConfigMgr10\AdminUI\Connection", "Server", "tmp", "string", true);
            Assert.Equal("SUCCESS", new InstallerUtilityClass().ExtractAndSaveToFile());
            Assert.Equal(new[] { "CoreUtils.vbs", "CustomReboot.vbs", "diskpartclean.bat" },
                Directory.GetFiles(share + "/OSD/lib/Packages/Deployment/Torritix/Client/CustomReboot").Select(Path.GetFileName).OrderBy(n => n));
            Directory.Delete(share, true);
        }

        [Fact]
        public void ValueKinds_FromInstallerTypeNamesAndSystemRegistry()
        {
            var helper = new RegistryHelper();
            foreach (var t in new[] { "int", "Double", "bool", "string" })
                helper.WriteRegistry(TestKey + @"\Kinds", t, "7", t, false);
            Assert.Equal(new[] { RegistryValueKind.DWord, RegistryValueKind.DWord, RegistryValueKind.DWord, RegistryValueKind.String },
                new[] { "int", "Double", "bool", "string" }.Select(t => Kind(TestKey + @"\Kinds", t)).ToArray());
            Assert.Equal(7, Value(TestKey + @"\Kinds", "int"));
            Assert.ThrowsAny<Exception>(() => helper.WriteRegistry(TestKey + @"\Kinds", "bad", "1.5", "double", false));

            var registry = new SystemRegistry(RegistryView.Registry64);
            registry.SetRegValue(@"HKLM\" + TestKey + @"\System", "Size", 5, RegistryValueKind.DWord);
            registry.SetRegValue(@"HKLM\" + TestKey + @"\System", "Name", "x", RegistryValueKind.String);
            Assert.Equal(RegistryValueKind.DWord, Kind(TestKey + @"\System", "Size"));
            Assert.Equal(5, registry.GetRegValue(@"HKLM\" + TestKey + @"\System", "Size", 0));
            Assert.Equal("x", registry.GetRegValue(@"HKLM\" + TestKey + @"\System", "Name", null));
            Assert.Equal("none", registry.GetRegValue(@"HKLM\" + TestKey + @"\Missing", "Name", "none"));
            Assert.Throws<ArgumentException>(() => registry.GetRegValue(@"HKXX\" + TestKey, "Name", null));
        }
    }
}
