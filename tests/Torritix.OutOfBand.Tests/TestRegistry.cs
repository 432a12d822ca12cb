using System;
using System.IO;

namespace Torritix.OutOfBand.Tests
{
    /// <summary>
    /// Points Mono's file registry at a folder of this test run, before the first registry access.
    /// </summary>
    internal static class TestRegistry
    {
        public static readonly string Folder = Init();

        private static string Init()
        {
            string folder = Path.Combine(Path.GetTempPath(), "oob-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
            return folder;
        }
    }
}
