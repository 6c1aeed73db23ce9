namespace CommonUtils.OsCommandLine
{
    /// <summary>
    /// Result of the command line parser calls; Success and PARSER_NO_ERROR are the same value.
    /// </summary>
    public enum CommandLineParserReturnCode
    {
        Success = 0,
        PARSER_NO_ERROR = Success,

        /// <summary>
        /// An id or alias is registered already.
        /// </summary>
        DuplicateParameter = 1,

        /// <summary>
        /// An argument names no registered option.
        /// </summary>
        UnknownArgument = 2,

        /// <summary>
        /// A value option is the last argument, so it has no value.
        /// </summary>
        MissingValue = 3,

        /// <summary>
        /// The id asked for was never registered.
        /// </summary>
        UnknownParameterId = 4
    }
}
