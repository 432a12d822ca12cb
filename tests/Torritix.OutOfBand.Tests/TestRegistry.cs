using System;
using System.IO;
using InstallUtilDLL;
using Microsoft.Win32;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Xunit;

// The tests share the plugin's registry settings, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torritix.OutOfBand.Tests
{
    /// <summary>
    /// Points Mono's file registry at a folder of this test run beside the tests, before the first
    /// registry access.
    /// </summary>
    internal static class TestRegistry
    {
        public static readonly string Folder = Init();

        private static string Init()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "oob-test-data");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
            return folder;
        }

        /// <summary>
        /// Installs the standalone (SBS) settings with a new store file of the given name.
        /// </summary>
        public static string Standalone(string storeName)
        {
            string store = Path.Combine(Folder, storeName);
            new MigrateSettings().MigrateDefaultSettingsForSBSPlugin("Advanced");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Torritix\vPro AMT Plugin"))
            {
                key.SetValue(ProgramConfigData.KEY_SQLCE_FILE_PATH, store);
            }
            return store;
        }
    }
}
