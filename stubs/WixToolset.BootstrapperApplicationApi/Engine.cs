// Stand-in for the Burn engine: a plain host that runs a bootstrapper application and installs nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace WixToolset.BootstrapperApplicationApi;

/// <summary>
/// Plain engine. It keeps string, numeric and version variables, writes log lines to a file
/// (the WixBundleLog variable given on the command line, else a new file in %TEMP%), and serves
/// Detect, Plan and Apply one after the other on its own thread: each raises the application's Begin
/// event, per-package events for each package of the host data (WixPackageProperties, in file order)
/// and the Complete event. Packages are detected Absent unless <see cref="PackageStates"/> says
/// otherwise; executing a package always succeeds and only changes its state here. A cancelled Begin
/// event, or a handler that throws, ends the phase; Complete then carries the failure status.
/// </summary>
public class Engine : IEngine
{
    /// <summary>Status of a phase the application cancelled (HRESULT of ERROR_INSTALL_USEREXIT).</summary>
    public const int UserExitStatus = unchecked((int)0x80070642);

    private const string DATA_NAMESPACE = "http://wixtoolset.org/schemas/v4/BootstrapperApplicationData";

    private readonly object _lock = new object();
    private readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.Ordinal);
    private readonly Dictionary<string, BOOTSTRAPPER_CACHE_TYPE> _cacheTypes = new Dictionary<string, BOOTSTRAPPER_CACHE_TYPE>();
    private readonly Dictionary<string, RequestState> _requested = new Dictionary<string, RequestState>();
    private readonly BlockingCollection<Action> _requests = new BlockingCollection<Action>();
    private BootstrapperApplication _application;
    private volatile bool _quitting;

    /// <summary>
    /// Creates the engine for the given command-line arguments and host data file; the working
    /// folder is the folder of that file. A missing file means a bundle without packages.
    /// </summary>
    public Engine(string[] args, string baDataPath)
    {
        string folder = Path.GetDirectoryName(Path.GetFullPath(baDataPath));
        Command = new BootstrapperCommand(args, folder, baDataPath);
        KeyValuePair<string, string>[] commandLineVariables = Command.Variables;

        string logName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly()?.Location ?? "Bundle");
        LogPath = commandLineVariables.LastOrDefault(v => v.Key == "WixBundleLog").Value
            ?? Path.Combine(Path.GetTempPath(), $"{logName}_{DateTime.Now:yyyyMMddHHmmss}.log");

        SetVariableNumeric("WixBundleAction", (long)Command.Action);
        SetVariableNumeric("WixBundleUILevel", (long)Command.Display);
        SetVariableNumeric("WixBundleRelationType", (long)Command.Relation);
        SetVariableNumeric("WixBundleInstalled", 0);
        SetVariableNumeric("WixBundleElevated", 0);
        SetVariableNumeric("ProcessorArchitecture", Environment.Is64BitOperatingSystem ? 9 : 0);
        SetVariableString("WixBundleVersion", "1.0.0.0", false);
        SetVariableString("WixBundleLog", LogPath, false);
        SetVariableString("WixBundleOriginalSource", Assembly.GetEntryAssembly()?.Location ?? folder, false);
        SetVariableString("WixBundleOriginalSourceFolder", folder + Path.DirectorySeparatorChar, false);
        SetVariableString("CommonAppDataFolder", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), false);

        if (File.Exists(baDataPath))
        {
            XNamespace ns = DATA_NAMESPACE;
            XElement root = XDocument.Load(baDataPath).Root;
            XElement bundle = root.Element(ns + "WixBundleProperties");
            SetVariableString("WixBundleName", (string)bundle?.Attribute("DisplayName") ?? string.Empty, false);
            SetVariableString("WixBundleProviderKey", (string)bundle?.Attribute("Code") ?? (string)bundle?.Attribute("UpgradeCode") ?? string.Empty, false);

            string logBase = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(LogPath)), Path.GetFileNameWithoutExtension(LogPath));
            foreach (XElement package in root.Elements(ns + "WixPackageProperties"))
            {
                string id = (string)package.Attribute("Package");
                string packageLog = $"{logBase}_{PackageStates.Count:000}_{id}";
                PackageStates[id] = PackageState.Absent;
                Enum.TryParse((string)package.Attribute("Cache"), true, out BOOTSTRAPPER_CACHE_TYPE cacheType);
                _cacheTypes[id] = cacheType;
                if (package.Attribute("LogPathVariable") != null)
                {
                    SetVariableString((string)package.Attribute("LogPathVariable"), packageLog + ".log", false);
                }
                if (package.Attribute("RollbackLogPathVariable") != null)
                {
                    SetVariableString((string)package.Attribute("RollbackLogPathVariable"), packageLog + "_rollback.log", false);
                }
            }
        }
        else
        {
            Log(LogLevel.Error, $"Bootstrapper application data not found: {baDataPath}");
        }

        // Variables given on the command line win over the values above.
        foreach (KeyValuePair<string, string> variable in commandLineVariables)
        {
            SetVariableString(variable.Key, variable.Value, false);
        }
        Log(LogLevel.Standard, $"Engine created: action {Command.Action}, display {Command.Display}, {PackageStates.Count} package(s), working folder {folder}");
    }

    /// <summary>The command the application receives at create.</summary>
    public BootstrapperCommand Command { get; }

    /// <summary>State Detect reports per package id (host data order); all Absent unless changed.</summary>
    public IDictionary<string, PackageState> PackageStates { get; } = new Dictionary<string, PackageState>();

    /// <summary>File the log lines go to.</summary>
    public string LogPath { get; }

    /// <summary>Code passed to <see cref="Quit"/> (0 until then).</summary>
    public int ExitCode { get; private set; }

    /// <summary>
    /// Runs the application: create, startup, its Run (which returns after Quit), shutdown.
    /// Returns the exit code passed to Quit.
    /// </summary>
    public int Run(BootstrapperApplication application)
    {
        _application = application;
        var engineThread = new Thread(() =>
        {
            foreach (Action request in _requests.GetConsumingEnumerable())
            {
                // Requests still queued when the application quits are dropped.
                if (!_quitting) request();
            }
        }) { IsBackground = true, Name = "Engine" };
        engineThread.Start();

        application.OnCreate(new CreateEventArgs(this, Command));
        application.OnStartup(new StartupEventArgs());
        application.Run();

        Quit(ExitCode, false);
        engineThread.Join();

        application.OnShutdown(new ShutdownEventArgs());
        Log(LogLevel.Standard, $"Exit code: {ExitCode}");
        return ExitCode;
    }

    #region IEngine
    public void Detect(IntPtr hwndParent) => Request(nameof(Detect), DetectPhase);

    public void Plan(LaunchAction action) => Request($"{nameof(Plan)}({action})", () => PlanPhase(action));

    public void Apply(IntPtr hwndParent) => Request(nameof(Apply), ApplyPhase);

    public void Quit(int exitCode) => Quit(exitCode, true);

    public void CloseSplashScreen() => Log(LogLevel.Verbose, "Splash screen closed");

    public bool ContainsVariable(string name)
    {
        lock (_lock) return _variables.ContainsKey(name);
    }

    /// <summary>Numeric value; a string variable must hold a number. An unset variable throws.</summary>
    public long GetVariableNumeric(string name)
    {
        object value = GetVariable(name);
        return value is long number ? number : long.Parse((string)value, CultureInfo.InvariantCulture);
    }

    /// <summary>Value as text. An unset variable throws.</summary>
    public string GetVariableString(string name) => Convert.ToString(GetVariable(name), CultureInfo.InvariantCulture);

    /// <summary>Value as version text. An unset variable throws.</summary>
    public string GetVariableVersion(string name) => GetVariableString(name);

    public void SetVariableNumeric(string name, long value)
    {
        lock (_lock) _variables[name] = value;
    }

    /// <summary>Stores the text as given (also when <paramref name="formatted"/>); null unsets the variable.</summary>
    public void SetVariableString(string name, string value, bool formatted)
    {
        lock (_lock)
        {
            if (value == null) _variables.Remove(name);
            else _variables[name] = value;
        }
    }

    public void Log(LogLevel level, string message)
    {
        lock (_lock)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LogPath)));
            File.AppendAllText(LogPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
        }
    }
    #endregion

    #region Phases
    private void DetectPhase()
    {
        int status = 0;
        Raise(_application.OnDetectBegin, new DetectBeginEventArgs { PackageCount = PackageStates.Count, RegistrationType = "None" }, ref status);
        foreach (string id in PackageStates.Keys.ToList())
        {
            if (!Raise(_application.OnDetectPackageBegin, new DetectPackageBeginEventArgs { PackageId = id }, ref status)) break;
            Raise(_application.OnDetectPackageComplete, new DetectPackageCompleteEventArgs { PackageId = id, State = PackageStates[id] }, ref status);
        }
        Notify(_application.OnDetectComplete, new DetectCompleteEventArgs { Status = status });
    }

    private void PlanPhase(LaunchAction action)
    {
        int status = 0;
        SetVariableNumeric("WixBundleAction", (long)action);
        _requested.Clear();
        Raise(_application.OnPlanBegin, new PlanBeginEventArgs { PackageCount = PackageStates.Count }, ref status);
        foreach (string id in PackageStates.Keys.ToList())
        {
            PackageState current = PackageStates[id];
            RequestState recommended =
                action == LaunchAction.Install ? RequestState.Present :
                action == LaunchAction.Modify && current == PackageState.Present ? RequestState.Present :
                action == LaunchAction.Repair ? RequestState.Repair :
                action == LaunchAction.Uninstall ? RequestState.Absent : RequestState.None;
            var begin = new PlanPackageBeginEventArgs
            {
                PackageId = id, CurrentState = current, RecommendedState = recommended, State = recommended,
                RecommendedCacheType = _cacheTypes[id], CacheType = _cacheTypes[id]
            };
            if (!Raise(_application.OnPlanPackageBegin, begin, ref status)) break;
            _requested[id] = begin.State;
            Raise(_application.OnPlanPackageComplete, new PlanPackageCompleteEventArgs { PackageId = id, Requested = begin.State }, ref status);
        }
        Notify(_application.OnPlanComplete, new PlanCompleteEventArgs { Status = status });
    }

    private void ApplyPhase()
    {
        int status = 0;
        var actions = _requested.Select(r => new KeyValuePair<string, ActionState>(r.Key, ActionOf(PackageStates[r.Key], r.Value)))
            .Where(a => a.Value != ActionState.None).ToList();
        Raise(_application.OnApplyBegin, new ApplyBeginEventArgs { PhaseCount = 1 }, ref status);
        if (Raise(_application.OnExecuteBegin, new ExecuteBeginEventArgs { PackageCount = actions.Count }, ref status))
        {
            for (int i = 0; i < actions.Count; i++)
            {
                string id = actions[i].Key;
                if (!Raise(_application.OnExecutePackageBegin, new ExecutePackageBeginEventArgs { PackageId = id, Action = actions[i].Value, ShouldExecute = true }, ref status)) break;
                Raise(_application.OnExecuteProgress, new ExecuteProgressEventArgs { PackageId = id, ProgressPercentage = 100, OverallPercentage = 100 * (i + 1) / actions.Count }, ref status);
                if (status == 0)
                {
                    PackageStates[id] = actions[i].Value == ActionState.Uninstall ? PackageState.Absent : PackageState.Present;
                    Log(LogLevel.Standard, $"Package {id}: {actions[i].Value} done (nothing is installed by this engine)");
                }
                Notify(_application.OnExecutePackageComplete, new ExecutePackageCompleteEventArgs { PackageId = id, Status = status });
            }
            Notify(_application.OnExecuteComplete, new ExecuteCompleteEventArgs { Status = status });
        }
        var complete = new ApplyCompleteEventArgs { Status = status };
        Notify(_application.OnApplyComplete, complete);
        if (complete.Action == BOOTSTRAPPER_APPLYCOMPLETE_ACTION.Restart)
        {
            Log(LogLevel.Standard, "Restart requested; this engine does not restart the machine");
        }
    }

    /// <summary>Action that takes a package from its current state to the requested one.</summary>
    private static ActionState ActionOf(PackageState current, RequestState requested)
    {
        switch (requested)
        {
            case RequestState.Present:
                return current == PackageState.Present ? ActionState.None : ActionState.Install;
            case RequestState.Mend:
            case RequestState.Repair:
                return current == PackageState.Present ? ActionState.Repair : ActionState.Install;
            case RequestState.Absent:
                return current == PackageState.Present ? ActionState.Uninstall : ActionState.None;
            case RequestState.ForceAbsent:
                return ActionState.Uninstall;
            default:
                return ActionState.None;
        }
    }

    /// <summary>Ends the serving of requests; the first call sets the exit code.</summary>
    private void Quit(int exitCode, bool byApplication)
    {
        lock (_lock)
        {
            if (_quitting) return;
            _quitting = true;
            ExitCode = exitCode;
            _requests.CompleteAdding();
        }
        Log(LogLevel.Standard, byApplication ? $"Quit({exitCode})" : "The application returned without Quit");
    }

    /// <summary>Queues a request for the engine thread; requests after Quit are dropped.</summary>
    private void Request(string name, Action phase)
    {
        Log(LogLevel.Standard, $"{name} requested");
        lock (_lock)
        {
            if (!_quitting)
            {
                _requests.Add(phase);
                return;
            }
        }
        Log(LogLevel.Standard, $"{name} ignored: the engine is quitting");
    }

    /// <summary>
    /// Raises an event while the phase is still going (status 0). A cancel or a throwing handler sets
    /// the failure status. Returns whether the phase goes on.
    /// </summary>
    private bool Raise<T>(Action<T> raise, T args, ref int status) where T : HResultEventArgs
    {
        if (status != 0) return false;
        try
        {
            raise(args);
        }
        catch (Exception ex)
        {
            Log(LogLevel.Error, $"{EventName<T>()}: handler failed: {ex}");
            status = ex.HResult;
            return false;
        }
        if (args is CancellableHResultEventArgs cancellable && cancellable.Cancel)
        {
            Log(LogLevel.Standard, $"{EventName<T>()}: cancelled by the application");
            status = UserExitStatus;
        }
        return status == 0;
    }

    /// <summary>Raises a Complete event; a throwing handler is only logged.</summary>
    private void Notify<T>(Action<T> raise, T args) where T : StatusEventArgs
    {
        Log(LogLevel.Standard, $"{EventName<T>()}: status 0x{args.Status:X8}");
        try
        {
            raise(args);
        }
        catch (Exception ex)
        {
            Log(LogLevel.Error, $"{EventName<T>()}: handler failed: {ex}");
        }
    }

    private static string EventName<T>() => typeof(T).Name.Replace("EventArgs", string.Empty);

    private object GetVariable(string name)
    {
        lock (_lock)
        {
            if (_variables.TryGetValue(name, out object value)) return value;
        }
        throw new KeyNotFoundException($"Variable '{name}' is not set.");
    }
    #endregion
}
