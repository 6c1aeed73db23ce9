// Stand-in for the WiX bootstrapper command: what the engine was started with (action, UI level, folders, command line).
using System.Collections.Generic;

namespace WixToolset.BootstrapperApplicationApi;

/// <summary>The command the engine hands to the bootstrapper application at create.</summary>
public interface IBootstrapperCommand
{
    LaunchAction Action { get; }
    Display Display { get; }
    RelationType Relation { get; }
    ResumeType Resume { get; }
    string BootstrapperWorkingFolder { get; }
    string BootstrapperApplicationDataPath { get; }
    IMbaCommand ParseCommandLine();
}

/// <summary>The command line split into the arguments the engine did not know and NAME=VALUE variables.</summary>
public interface IMbaCommand
{
    string[] UnknownCommandLineArgs { get; }
    KeyValuePair<string, string>[] Variables { get; }
}

/// <summary>
/// Command built from the process arguments: /install, /uninstall, /modify, /repair, /help (or /?)
/// set the action (default Install); /quiet (/q, /silent) and /passive set the display (default Full);
/// NAME=VALUE pairs are variables; every other argument is unknown. '-' works like '/', any case.
/// </summary>
public class BootstrapperCommand : IBootstrapperCommand, IMbaCommand
{
    private readonly List<string> _unknown = new List<string>();
    private readonly List<KeyValuePair<string, string>> _variables = new List<KeyValuePair<string, string>>();

    public BootstrapperCommand(string[] args, string workingFolder, string baDataPath)
    {
        Action = LaunchAction.Install;
        Display = Display.Full;
        BootstrapperWorkingFolder = workingFolder;
        BootstrapperApplicationDataPath = baDataPath;

        foreach (string arg in args ?? new string[0])
        {
            string name = arg.Length > 1 && (arg[0] == '/' || arg[0] == '-') ? arg.Substring(1).ToLowerInvariant() : null;
            switch (name)
            {
                case "install": Action = LaunchAction.Install; break;
                case "uninstall": Action = LaunchAction.Uninstall; break;
                case "modify": Action = LaunchAction.Modify; break;
                case "repair": Action = LaunchAction.Repair; break;
                case "help": case "?": Action = LaunchAction.Help; break;
                case "quiet": case "q": case "silent": Display = Display.None; break;
                case "passive": Display = Display.Passive; break;
                default:
                    int equals = arg.IndexOf('=');
                    if (name == null && equals > 0)
                    {
                        _variables.Add(new KeyValuePair<string, string>(arg.Substring(0, equals), arg.Substring(equals + 1)));
                    }
                    else
                    {
                        _unknown.Add(arg);
                    }
                    break;
            }
        }
    }

    public LaunchAction Action { get; set; }
    public Display Display { get; set; }
    /// <summary>None unless set: this engine is never started by another bundle.</summary>
    public RelationType Relation { get; set; }
    /// <summary>None unless set: this engine never resumes.</summary>
    public ResumeType Resume { get; set; }
    public string BootstrapperWorkingFolder { get; }
    public string BootstrapperApplicationDataPath { get; }
    public string[] UnknownCommandLineArgs => _unknown.ToArray();
    public KeyValuePair<string, string>[] Variables => _variables.ToArray();

    public IMbaCommand ParseCommandLine() => this;
}
