namespace CommonUtils.OsDebugLog
{
    /// <summary>
    /// Log levels, lowest first. The files use several spellings for one level; each spelling
    /// names the same value, so a logger that switches on TRACE, VERBOSE, DEBUG, INFO, ERROR and
    /// FATAL handles them all.
    /// </summary>
    public enum LogLevel
    {
        Trace = 0,
        TRACE = Trace,

        Verbose = 1,
        VERBOSE = Verbose,

        Debug = 2,
        DEBUG = Debug,
        L1_DEBUG_INFO = Debug,

        Info = 3,
        INFO = Info,
        Information = Info,
        Node = Info,
        Warning = Info,

        Error = 4,
        ERROR = Error,

        Fatal = 5,
        FATAL = Fatal
    }
}
