namespace CommonUtils.OsCommandLine
{
    /// <summary>
    /// Registers switches (no value) and values (the next argument) by id, each with a list of
    /// aliases separated by '|', then parses the arguments and answers for each id.
    /// </summary>
    public interface ICommandLineParser
    {
        /// <summary>
        /// Sets the program's name, description and version for Help and drops all registrations.
        /// </summary>
        CommandLineParserReturnCode InitCommandLineParser(string name, string description, string version);

        CommandLineParserReturnCode AddSwitch(string id, string aliases, string description);

        CommandLineParserReturnCode AddValue(string id, string aliases, string description);

        /// <summary>
        /// Options start with '-' or '/' and match an alias whole, in any letter case. An
        /// unknown argument or a value option without its value gives a non-success code, yet the
        /// known options are still filled; with ignoreUnknownArguments, unknown arguments are skipped.
        /// </summary>
        CommandLineParserReturnCode Parse(string[] args, bool ignoreUnknownArguments = false);

        CommandLineParserReturnCode IsSwitchSet(string id, out bool isSet);

        /// <summary>
        /// False when the switch was not given or the id is not registered.
        /// </summary>
        bool IsSwitchSet(string id);

        CommandLineParserReturnCode IsValueSet(string id, out bool isSet);

        /// <summary>
        /// False when the value was not given or the id is not registered.
        /// </summary>
        bool IsValueSet(string id);

        CommandLineParserReturnCode GetValue(string id, out string value);

        /// <summary>
        /// Null when the value was not given or the id is not registered.
        /// </summary>
        string GetValue(string id);

        /// <summary>
        /// Prints the program name, version, description and each option to the console.
        /// </summary>
        void Help();
    }
}
