using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.PowerShell
{
    /// <summary>
    /// Runs PowerShell scripts through the system's powershell program.
    /// </summary>
    public static class PSScriptManager
    {
        public const string POWERSHELL = "powershell";

        /// <summary>
        /// Runs the script with the arguments and returns its output lines, or null when PowerShell
        /// cannot be started.
        /// </summary>
        public static IEnumerable<object> runScript(string script, ICollection<object> args)
        {
            string command = "& {" + script + "} " + string.Join(" ", args.Select(a => "'" + Convert.ToString(a).Replace("'", "''") + "'"));
            ProcessStartInfo startInfo = new ProcessStartInfo(POWERSHELL, "-NoProfile -NonInteractive -EncodedCommand " +
                Convert.ToBase64String(Encoding.Unicode.GetBytes(command)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    List<object> output = process.StandardOutput.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Cast<object>().ToList();
                    process.WaitForExit();
                    return output;
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.ERROR, ex, "PSSM-RS1");
                return null;
            }
        }

        /// <summary>
        /// The value of the named property of an output object, or null when it has none.
        /// </summary>
        public static object getPSObjectProperty(object psObject, string name)
        {
            var property = psObject.GetType().GetProperty(name);
            return property == null ? null : property.GetValue(psObject, null);
        }
    }
}
