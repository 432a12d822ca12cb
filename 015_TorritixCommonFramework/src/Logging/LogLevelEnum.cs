namespace Torritix.CommonFramework.Logging
{
    /// <summary>
    /// Severity of a log line, lowest first. Names that differ only in case, or that mean the same
    /// level, share one value so that filtering treats them alike.
    /// </summary>
    public enum LogLevelEnum
    {
        MessageBoxString = 0,
        InfoString = 0,
        Error = 1,
        ERROR = 1,
        WARNING = 2,
        Normal = 3,
        Info = 3,
        INFO = 3,
        Information = 3,
        Verbose = 4,
        VERBOSE = 4,
        Verbose1 = 4,
        Verbose2 = 5,
        Debug = 5,
        DEBUG = 5,
        Data = 6,
        Trace = 7,
        TRACE = 7
    }
}
