using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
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
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    args = string.Join(" ", SplitWindowsArguments(args ?? string.Empty).Select(a => "'" + a.Replace("'", "'\\''") + "'"));
                }
                using (Process process = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false }))
                {
                    return process != null;
                }
            }
            catch (Exception ex)
            {
                // Not the exception's message: under Mono it holds the arguments, passwords among them.
                Win32Exception win32 = ex as Win32Exception;
                Log.Write(LogLevelEnum.ERROR, "UTIL-CMD1", "{0} could not be started: {1}", program, win32 != null ? new Win32Exception(win32.NativeErrorCode).Message : ex.GetType().Name);
                return false;
            }
        }

        /// <summary>
        /// The arguments as Windows splits a command line: backslashes are literal unless they precede a
        /// quote. Mono on Unix splits them as a POSIX shell does instead, so they are handed on quoted.
        /// </summary>
        private static IEnumerable<string> SplitWindowsArguments(string args)
        {
            StringBuilder arg = new StringBuilder();
            bool inQuotes = false, started = false;
            int backslashes = 0;
            foreach (char c in args + " ")
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                arg.Append('\\', c == '"' ? backslashes / 2 : backslashes);
                if (c == '"' && backslashes % 2 == 0)
                {
                    inQuotes = !inQuotes;
                    started = true;
                }
                else if (!inQuotes && (c == ' ' || c == '\t'))
                {
                    if (started || arg.Length > 0)
                        yield return arg.ToString();
                    arg.Clear();
                    started = false;
                }
                else
                {
                    arg.Append(c);
                }
                backslashes = 0;
            }
        }
    }
}
