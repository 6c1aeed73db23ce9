// Stand-in for the WiX entry point that hands a bootstrapper application to the engine.
using System;
using System.IO;
using System.Linq;

namespace WixToolset.BootstrapperApplicationApi;

/// <summary>Starts a bootstrapper application under the plain <see cref="Engine"/>.</summary>
public static class ManagedBootstrapperApplication
{
    /// <summary>Name of the host data file the engine reads from the program's folder.</summary>
    public const string BootstrapperApplicationDataFileName = "BootstrapperApplicationData.xml";

    /// <summary>
    /// Builds the engine from the process arguments, with the program's folder as working folder and
    /// its BootstrapperApplicationData.xml as host data, runs the application until it quits, and
    /// returns (and sets as process exit code) the code it passed to Quit.
    /// </summary>
    public static int Run(BootstrapperApplication application)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        string[] args = Environment.GetCommandLineArgs().Skip(1).ToArray();
        var engine = new Engine(args, Path.Combine(folder, BootstrapperApplicationDataFileName));
        return Environment.ExitCode = engine.Run(application);
    }
}
