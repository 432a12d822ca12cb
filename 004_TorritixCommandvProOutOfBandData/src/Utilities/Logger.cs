/*
 * Wraps Log.Write in two obsolete overloads. Despite the name, both write at the INFO level, and
 * the exception form passes an empty prefix.
 */
using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Utilities
{
    static public class Logger
    {
        // Replace these calls with Torritix.CommonFramework.Logging.Log.Write()

        [Obsolete("Replace this call with one to Log object e.g. LogLevelEnum logLevel, Exception err, string prefix")]
        public static void LogError(Exception ex)
        {
            Log.Write(LogLevelEnum.INFO, ex, "");
        }


        [Obsolete("Replace this call with one that specifies a prefix argument. e.g. Write(LogLevelEnum logLevel, string prefix, string message)")]
        public static void LogError(string message)
        {
            // The message is passed through as the only text, with no prefix.
            Log.Write(LogLevelEnum.INFO, message);
        }
    }
}
