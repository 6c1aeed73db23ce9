using System;

namespace CommonUtils.OsCommandLine
{
    /// <summary>
    /// Thrown when an option cannot be registered with the command line parser.
    /// </summary>
    public class AddParameterException : Exception
    {
        public AddParameterException(string parameterId)
            : base("Failed to add command line parameter: " + parameterId)
        {
            ParameterId = parameterId;
        }

        public string ParameterId { get; }
    }
}
