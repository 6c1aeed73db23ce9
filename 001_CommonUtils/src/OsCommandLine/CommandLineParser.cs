/*
 * Keeps a list of registered options, each with an id, aliases and a flag saying whether it takes
 * a value, and matches arguments against that list. InitCommandLineParser clears the list and
 * AddSwitch and AddValue append to it. Parse resets, then fills each option's IsSet and Value, and
 * the query methods read those results back by id. Options are found by alias while parsing but by
 * id and kind when queried, so a switch id asked for through the value calls counts as unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonUtils.OsCommandLine
{
    /// <summary>
    /// Command line parser over registered switches and values; see ICommandLineParser.
    /// </summary>
    public class CommandLineParser : ICommandLineParser
    {
        /// <summary>
        /// Per-option state; IsSet and Value describe only the latest Parse call.
        /// </summary>
        private class Parameter
        {
            public string Id;
            public string[] Aliases;
            public string Description;
            public bool TakesValue;
            public bool IsSet;
            public string Value;
        }

        // Registered options in the order they were added (Help lists them so).
        private readonly List<Parameter> m_parameters = new List<Parameter>();

        private string m_name;
        private string m_description;
        private string m_version;

        public CommandLineParserReturnCode InitCommandLineParser(string name, string description, string version)
        {
            m_name = name;
            m_description = description;
            m_version = version;
            // Registrations are dropped, so options must be added again after each init.
            m_parameters.Clear();
            return CommandLineParserReturnCode.Success;
        }

        public CommandLineParserReturnCode AddSwitch(string id, string aliases, string description)
        {
            return Add(id, aliases, description, false);
        }

        public CommandLineParserReturnCode AddValue(string id, string aliases, string description)
        {
            return Add(id, aliases, description, true);
        }

        public CommandLineParserReturnCode Parse(string[] args, bool ignoreUnknownArguments = false)
        {
            var returnCode = CommandLineParserReturnCode.Success;

            foreach (var parameter in m_parameters)
            {
                // Reset first so a second Parse on new arguments does not report options from the
                // first.
                parameter.IsSet = false;
                parameter.Value = null;
            }

            for (var i = 0; i < args.Length; i++)
            {
                var parameter = FindByAlias(args[i]);

                if (parameter == null)
                {
                    // Only the first error is kept: for /x -out, with x unknown and out a value
                    // option at the end, the result is UnknownArgument, not MissingValue. Plain
                    // words without - or / land here too.
                    if (!ignoreUnknownArguments && returnCode == CommandLineParserReturnCode.Success)
                    {
                        returnCode = CommandLineParserReturnCode.UnknownArgument;
                    }
                    continue;
                }

                if (parameter.TakesValue)
                {
                    // The value is the next argument as it stands, even when it starts with '/'
                    // or '-' (a path).
                    if (i + 1 >= args.Length)
                    {
                        if (returnCode == CommandLineParserReturnCode.Success)
                        {
                            returnCode = CommandLineParserReturnCode.MissingValue;
                        }
                        // The option stays unset, since the IsSet assignment below is skipped.
                        continue;
                    }

                    // The pre-increment consumes the value so the loop does not read it as an
                    // option; when an option is given twice, the last value wins.
                    parameter.Value = args[++i];
                }

                parameter.IsSet = true;
            }

            return returnCode;
        }

        public CommandLineParserReturnCode IsSwitchSet(string id, out bool isSet)
        {
            return IsSet(id, false, out isSet);
        }

        public bool IsSwitchSet(string id)
        {
            IsSwitchSet(id, out var isSet);
            return isSet;
        }

        public CommandLineParserReturnCode IsValueSet(string id, out bool isSet)
        {
            return IsSet(id, true, out isSet);
        }

        public bool IsValueSet(string id)
        {
            IsValueSet(id, out var isSet);
            return isSet;
        }

        public CommandLineParserReturnCode GetValue(string id, out string value)
        {
            value = null;
            var parameter = FindById(id, true);
            if (parameter == null)
            {
                return CommandLineParserReturnCode.UnknownParameterId;
            }

            value = parameter.Value;
            return CommandLineParserReturnCode.Success;
        }

        public string GetValue(string id)
        {
            GetValue(id, out var value);
            return value;
        }

        public void Help()
        {
            Console.WriteLine("{0} {1}", m_name, m_version);
            Console.WriteLine(m_description);
            Console.WriteLine();
            Console.WriteLine("Options:");

            foreach (var parameter in m_parameters)
            {
                var names = string.Join(", ", parameter.Aliases.Select(x => "-" + x));
                if (parameter.TakesValue)
                {
                    names += " <value>";
                }

                // Aliases are shown with - and padded, left-aligned, to 40 characters; a longer
                // list just pushes the description further right.
                Console.WriteLine("  {0,-40} {1}", names, parameter.Description);
            }
        }

        private CommandLineParserReturnCode Add(string id, string aliases, string description, bool takesValue)
        {
            // Aliases are split on |, trimmed, and empty entries dropped: " o | out |" gives o and
            // out.
            var aliasList = (aliases ?? string.Empty).Split('|').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();

            // An empty id and an alias list with nothing usable are also reported as
            // DuplicateParameter. Ids compare case-sensitively, while aliases ignore case, so
            // adding OUT after out is refused.
            if (string.IsNullOrEmpty(id) || aliasList.Length == 0
                || m_parameters.Any(x => x.Id == id
                    || x.Aliases.Intersect(aliasList, StringComparer.OrdinalIgnoreCase).Any()))
            {
                return CommandLineParserReturnCode.DuplicateParameter;
            }

            m_parameters.Add(new Parameter { Id = id, Aliases = aliasList, Description = description, TakesValue = takesValue });
            return CommandLineParserReturnCode.Success;
        }

        private CommandLineParserReturnCode IsSet(string id, bool takesValue, out bool isSet)
        {
            var parameter = FindById(id, takesValue);
            // An unknown id gives isSet false together with UnknownParameterId.
            isSet = parameter != null && parameter.IsSet;
            return parameter == null ? CommandLineParserReturnCode.UnknownParameterId : CommandLineParserReturnCode.Success;
        }

        private Parameter FindById(string id, bool takesValue)
        {
            // Both id and kind must match, so a switch cannot be read through GetValue or
            // IsValueSet.
            return m_parameters.FirstOrDefault(x => x.TakesValue == takesValue && x.Id == id);
        }

        private Parameter FindByAlias(string arg)
        {
            if (!arg.StartsWith("-", StringComparison.Ordinal) && !arg.StartsWith("/", StringComparison.Ordinal))
            {
                return null;
            }

            // Only one leading character is stripped: --out becomes -out and does not match the
            // alias out, and a bare - gives an empty name that matches nothing.
            var name = arg.Substring(1);
            return m_parameters.FirstOrDefault(x => x.Aliases.Contains(name, StringComparer.OrdinalIgnoreCase));
        }
    }
}
