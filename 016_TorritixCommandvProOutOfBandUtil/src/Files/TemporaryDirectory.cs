using System;
using System.IO;

namespace Torritix.Command.vProOutOfBand.Utils.Files
{
    /// <summary>
    /// A new uniquely named folder under a base folder, removed with its content on Dispose.
    /// </summary>
    public class TemporaryDirectory : IDisposable
    {
        public string Path { get; private set; }

        public TemporaryDirectory(string baseDir)
        {
            Path = System.IO.Path.Combine(baseDir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public void Dispose()
        {
            if (Directory.Exists(Path))
                Directory.Delete(Path, true);
        }
    }
}
