using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Torritix.CommandIntegrationSuite.OsdTaskSequence
{
    /// <summary>
    /// debug source and messge output class, for the task sequence plug-in and the object installer
    /// extensions
    /// </summary>
    public static class Log
    {

        /// <summary>
        /// These fields are static and shared by every caller. They decide whether a new timestamp
        /// or source header is needed.
        /// </summary>
        private static string _lastTimestamp = string.Empty;

        private static string _lastSource = string.Empty;
        private static int logcount = 0;

        /// <summary>
        /// Provides common logging capability for the Torritix plugins
        /// </summary>
        /// <param name="message">Message to be logged</param>
        /// <param name="source">Source of log message</param>
        private static void DebugWrite(string message, string source)
        {
            source = ""; //turn off the source, seems to be reporting incorrectly.

            // Any failure while creating, archiving or writing the log is swallowed, so logging
            // never throws back into the caller.
            try
            {
                // Opertunity to write to a different drive.  
                string fileLocation = Path.Combine(Environment.GetEnvironmentVariable("SystemDrive") + System.IO.Path.DirectorySeparatorChar, "DCIP.log");

      
                // See if we need to create the file.
                FileStream t;
                if (!File.Exists(fileLocation))
                {
                    // No?  Then create it.
                   
                    try
                    {
                        t = File.Create(fileLocation);
                        t.Close();
                    }
                    catch (Exception c)
                    {
                        Console.WriteLine(c.Message.ToString());
                    }
                  
                }


                // See if we need to archive the file.
                FileInfo fileInfo = new FileInfo(fileLocation);
                if (fileInfo.Exists)
                {
                    // Grab the file size.
                    long fileSize = fileInfo.Length;
                    // The archive threshold is 8 * 1024 * 1024 = 8,388,608 bytes. Size is checked
                    // before appending, so the file can go past it by one write.
                    long fileSizeConst = 8 * 1024 * 1024;

                    if (fileSizeConst < fileSize)
                    {
                        // For example, C:\DCIP.log becomes C:\DCIP-Archive.log. Only one archive
                        // is kept, and each rollover replaces the previous one.
                        string archiveLocation = Path.Combine(Path.GetDirectoryName(fileLocation), Path.GetFileNameWithoutExtension(fileLocation) + "-Archive" + Path.GetExtension(fileLocation));

                        // If the archive exists, delete it.
                        try
                        {
                            // File.Move throws if the destination already exists, so the old
                            // archive is deleted first.
                            if (File.Exists(archiveLocation))
                                File.Delete(archiveLocation);

                            File.Move(fileLocation, archiveLocation);
                        }
                        catch (Exception error)
                        {
                            Console.Write("Error attempting to create an archive file " + error.Message);
                        }
                    }
                }
    
                // Setup the debug formatting for this instance.  Add new lines for new timestamps.
                string preMessage = string.Empty;
                string preTimestamp = string.Format("# {0} #{1}", DateTime.Now, Environment.NewLine);
                // The header uses DateTime.Now in its default format, so a new timestamp line is
                // written at most once for each distinct second that gets logged. Messages within
                // the same second share one header.
                if (preTimestamp != _lastTimestamp && source != _lastSource)
                {
                    _lastSource = source;
                    _lastTimestamp = preTimestamp;
                    preMessage = Environment.NewLine;
                    source = string.Format(":: {0}{1}", source, Environment.NewLine);
                }
                else if (preTimestamp != _lastTimestamp && source == _lastSource)
                {
                    _lastTimestamp = preTimestamp;
                    source = string.Empty;
                }
                else if (preTimestamp == _lastTimestamp && source != _lastSource)
                {
                    _lastSource = source;
                    source = string.Format("{1}:: {0}{1}", source, Environment.NewLine);
                    preTimestamp = string.Empty;
                }
                else
                {
                    source = string.Empty;
                    preTimestamp = string.Empty;
                }
                // LogEnviorment logs through Log.Debug, which comes back into this method. The
                // counter is raised before the call so that re-entry skips this block. The
                // environment lines are written ahead of the current message.
                if (logcount == 0) { logcount++; LogEnviorment(); }
                // Write the content.
                File.AppendAllText(fileLocation, string.Format("{0}{1}{2}{3}{4}", preMessage, preTimestamp, source, message, Environment.NewLine));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Denote file Datetime, Path, size and enviornment.
        /// </summary>
        private static void LogEnviorment()
        {

            Log.Debug("File and Environment ---------------");
            // GetCallingAssembly returns the assembly of the method that called LogEnviorment.
            System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetCallingAssembly().Location);
            Log.Debug("File: " + info.FileName);
            Log.Debug("FileVersion: " + info.FileVersion);
            Log.Debug("Description: " + info.FileDescription);
            Log.Debug("OS: " + Environment.OSVersion);
            Log.Debug("-----------------------------------");
        }

        /// <summary>
        /// Assembles the Source of exceptions if need be and logs the specified message to the log file
        /// </summary>
        /// <param name="message">Message to be logged</param>
        public static void Debug(string message)
        {
            // Use reflection to determine the calling class and method names.            
            StackFrame frame = new StackTrace().GetFrame(1);
            // GetFrame(1) is the method that called Debug directly. A wrapper around Debug would
            // be reported as the source instead.
            MethodBase method = frame.GetMethod();
            string source = string.Format("{0}.{1}", method.ReflectedType.Name, method.Name);

            // Provide the message and source name to be written.
            DebugWrite(message, source);
        }

        /// <summary>
        /// Assembles the Source of exceptions if need be and logs the exception description to the log file
        /// </summary>
        /// <param name="error">Error to be logged</param>
        public static void Debug(Exception error)
        {
            // Use reflection to determine the calling class and method names.            
            StackFrame frame = new StackTrace().GetFrame(1);
            // GetFrame(1) is the direct caller of this overload, so calling it through a helper
            // changes the reported source.
            MethodBase method = frame.GetMethod();
            string source = string.Format("{0}.{1}", method.ReflectedType.Name, method.Name);

            // Assembles exception description for logging.
            string message = string.Format("Unexpected error at {0}: {1}\n\n{2}\n", error.Source, error.Message, error.ToString());

            // Provide the message and source name to be written.
            DebugWrite(message, source);
        }

        /// <summary>
        /// Logs the specified message to the log file
        /// </summary>
        /// <param name="message">Message to be logged</param>
        /// <param name="values">Values to be included in the logged message</param>
        public static void Debug(string message, params object[] values)
        {
            // Use reflection to determine the calling class and method names.            
            StackFrame frame = new StackTrace().GetFrame(1);
            MethodBase method = frame.GetMethod();
            string source = string.Format("{0}.{1}", method.ReflectedType.Name, method.Name);

            // Format the message to be logged.
            string text = string.Format(message, values);

            // Provide the message and source name to be written.
            DebugWrite(text, source);
        }
    }
}
