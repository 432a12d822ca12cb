using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Torritix.CommonFramework.Logging
{
    /// <summary>
    /// The products' file log. A line is written when its level is not above LogLevel; the file
    /// LogLocation\LogFileName is moved to a .bak file once it reaches LogFileSize bytes.
    /// </summary>
    public static class Log
    {
        public const string STR_DELIM = "; ";
        public const string CLASS_BEGIN = "[";
        public const string CLASS_END = "]";

        private static readonly object _lock = new object();
        private static bool _headerWritten;

        /// <summary>
        /// The level names the settings may hold, each with its level; the first name of a level is
        /// the one stored for it.
        /// </summary>
        public static readonly IDictionary<string, LogLevelEnum> LogLevelDict = new Dictionary<string, LogLevelEnum>
        {
            { "Error", LogLevelEnum.Error },
            { "Warning", LogLevelEnum.WARNING },
            { "Normal", LogLevelEnum.Normal },
            { "Verbose", LogLevelEnum.Verbose },
            { "Debug", LogLevelEnum.Debug },
            { "Data", LogLevelEnum.Data },
            { "Trace", LogLevelEnum.Trace }
        };

        public static LogLevelEnum LogLevel { get; set; } = LogLevelEnum.Normal;
        public static string LogLocation { get; set; } = Path.GetTempPath();
        public static string LogFileName { get; set; } = "Torritix.log";
        public static long LogFileSize { get; set; } = 8 * 1024 * 1024;
        public static string ProductName { get; set; } = string.Empty;
        public static string ProductVersion { get; set; } = string.Empty;
        public static bool LogHeaderEnabled { get; set; }

        public static void Write(LogLevelEnum level, string message)
        {
            Write(level, string.Empty, message);
        }

        public static void Write(LogLevelEnum level, string prefix, string message)
        {
            if (level > LogLevel)
                return;
            // A prefix that holds {0} is a format whose one argument came in as the message.
            string text = string.IsNullOrEmpty(prefix) ? message
                : prefix.Contains("{0}") ? string.Format(prefix, message) : prefix + ": " + message;
            WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, text));
        }

        public static void Write(LogLevelEnum level, Exception exception, string prefix)
        {
            Write(level, prefix, exception == null ? string.Empty : exception.ToString());
        }

        public static void Write(LogLevelEnum level, string format, params object[] args)
        {
            Write(level, string.Empty, string.Format(format, args));
        }

        public static void Write(LogLevelEnum level, string prefix, string format, params object[] args)
        {
            // A prefix that holds {0} is the format, and all that follows it are its arguments.
            if (prefix != null && prefix.Contains("{0}"))
                Write(level, string.Empty, string.Format(prefix, new object[] { format }.Concat(args).ToArray()));
            else
                Write(level, prefix, string.Format(format, args));
        }

        private static void WriteLine(string line)
        {
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(LogLocation);
                    string path = Path.Combine(LogLocation, LogFileName);
                    FileInfo file = new FileInfo(path);
                    if (file.Exists && file.Length >= LogFileSize)
                    {
                        File.Delete(path + ".bak");
                        File.Move(path, path + ".bak");
                        _headerWritten = false;
                    }
                    if (LogHeaderEnabled && !_headerWritten)
                    {
                        File.AppendAllText(path, string.Format("==== {0} {1} ({2}) ===={3}", ProductName, ProductVersion, Environment.OSVersion, Environment.NewLine));
                        _headerWritten = true;
                    }
                    File.AppendAllText(path, line + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
