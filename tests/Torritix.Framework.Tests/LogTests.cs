using System;
using System.IO;
using Torritix.CommonFramework.Logging;
using Xunit;

namespace Torritix.Framework.Tests
{
    public class LogTests
    {
        [Fact]
        public void Write_KeepsOnlyLinesUpToLogLevel_CaseAliasesAlike()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fwtests-log-" + Guid.NewGuid().ToString("N"));
            Log.LogLocation = dir;
            Log.LogFileName = "test.log";
            Log.LogLevel = LogLevelEnum.Normal;
            try
            {
                Log.Write(LogLevelEnum.ERROR, "Test", "error line");
                Log.Write(LogLevelEnum.INFO, "info line");
                Log.Write(LogLevelEnum.Information, "Test", "information {0}", 7);
                Log.Write(LogLevelEnum.Error, "usb: {0} size: {1}", "D:", 8);             // the format came in as prefix
                Log.Write(LogLevelEnum.Error, "done: {0}", true.ToString());
                Log.Write(LogLevelEnum.Verbose, "Test", "verbose line");
                Log.Write(LogLevelEnum.DEBUG, "debug line");
                Log.LogLevel = LogLevelEnum.Trace;
                Log.Write(LogLevelEnum.TRACE, "trace line");

                string text = File.ReadAllText(Path.Combine(dir, "test.log"));
                Assert.Contains("Test: error line", text);
                Assert.Contains("info line", text);
                Assert.Contains("Test: information 7", text);
                Assert.Contains("usb: D: size: 8", text);
                Assert.Contains("done: True", text);
                Assert.DoesNotContain("verbose line", text);
                Assert.DoesNotContain("debug line", text);
                Assert.Contains("trace line", text);
            }
            finally
            {
                Log.LogLevel = LogLevelEnum.Normal;
                Log.LogLocation = Path.GetTempPath();
                Log.LogFileName = "Torritix.log";
                Directory.Delete(dir, true);
            }
        }
    }
}
