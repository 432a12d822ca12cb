using System;
using System.Diagnostics;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Utils.Files
{
    /// <summary>
    /// Starts programs without waiting for them.
    /// </summary>
    public class CmdRunner
    {
        public bool RunAsync(string program, string args)
        {
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false }))
                {
                    return process != null;
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.ERROR, ex, "UTIL-CMD1");
                return false;
            }
        }
    }
}
