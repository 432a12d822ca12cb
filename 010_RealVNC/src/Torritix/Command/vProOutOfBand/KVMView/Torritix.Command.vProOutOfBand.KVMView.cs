/*
 * Starts the KVM viewer process. Logging is set up first, and nothing else runs if that fails.
 * Main then sets the working directory and reads the command line. If the command line parses, it
 * shows an interactive remote session form. Otherwise, if redirection is enabled in settings, it
 * runs a silent WS-Management sequence and exits. Any exception is logged and ends the process
 * with exit code 1. A message box is shown as well, except during the silent sequence.
 */
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.KVMView.Properties;
using Torritix.Command.vProOutOfBand.Utils;
using System;
using System.IO;
using System.Windows.Forms;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            //setup logging settings as early as possible
            if (SetupLogging())
            {
                // This line is reached only after SetupLogging has returned true, so the log is
                // already configured.
                Log.Write(LogLevelEnum.INFO, "KVMVUE-MAN01", "Initializing program data ");

                // Both calls must run before any window is created;
                // SetCompatibleTextRenderingDefault throws once a window exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                //this is a flag for Gui handling is done here and enable only if the options are correct.
                bool console_output = true;
                try
                {
                    // Relative paths used later resolve against this directory.
                    Directory.SetCurrentDirectory(KVMSettings.CommonAppData);
                    Log.Write(LogLevelEnum.INFO, "KVMVUE-MAN02", string.Format("Set current directory to: {0}", Directory.GetCurrentDirectory()));

                    if (KVMSettings.ParseCommandLine())
                    {
                        // Blocks until the session form closes; Main then returns normally.
                        Application.Run(new RemoteSessionForm());
                    }
                    else if (Settings.Default.EnableRedirection) // for WSMAN scan to work
                    {
                        //don't alert the user if we are just scanning
                        console_output = false;
                        // The steps run in order, and any step that throws skips the rest and goes
                        // to the catch. Because console_output was cleared just above, no message
                        // box appears for these failures.
                        KVMSettings.LoadCredentials();
                        var wsmanConfig = new WsmanConfig();
                        wsmanConfig.ResolveDNS();
                        KVMSettings.ConfigWinRm();
                        wsmanConfig.CreateSession();
                        wsmanConfig.EnableKVM();
                        // Exits with the current Environment.ExitCode, which is 0 unless it was
                        // set elsewhere.
                        Environment.Exit(Environment.ExitCode);
                    }
                }
                catch (Exception ex)
                {
                    // This is false only when the silent redirection path has been entered.
                    if (console_output)
                    {
                        MessageBox.Show(ex.Message, Application.ProductName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Log.Write(LogLevelEnum.INFO, "KVMVUE-MAN03", string.Format("An exception occurred: {0}", ex.Message));
                    // Exit code 1 signals failure on both the interactive and the silent path.
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Returns true after writing the level, location, file name and size of the log. Returns
        /// false without writing anything if setup fails, and Main then exits silently.
        /// </summary>
        public static bool SetupLogging()
        {
            if (Utils.Logging.Setup(false))
            {
                Log.Write(LogLevelEnum.INFO, "KVMVUE-ILG01", string.Format("Log Level: {0}", Log.LogLevel));
                Log.Write(LogLevelEnum.INFO, "KVMVUE-ILG02", string.Format("Log Location: {0}", Log.LogLocation));
                Log.Write(LogLevelEnum.INFO, "KVMVUE-ILG03", string.Format("Log FileName: {0}", Log.LogFileName));
                Log.Write(LogLevelEnum.INFO, "KVMVUE-ILG04", string.Format("Log Size: {0}", Log.LogFileSize));
                return true;
            }

            return false;
        }

    }
}
