// Stand-in for the WiX engine interface: the calls a bootstrapper application makes into the engine.
using System;

namespace WixToolset.BootstrapperApplicationApi;

/// <summary>
/// The engine as the bootstrapper application sees it. Detect, Plan and Apply return at once; the
/// engine raises the phase's events on its own thread.
/// </summary>
public interface IEngine
{
    void Detect(IntPtr hwndParent);
    void Plan(LaunchAction action);
    void Apply(IntPtr hwndParent);
    void Quit(int exitCode);
    void CloseSplashScreen();
    bool ContainsVariable(string name);
    long GetVariableNumeric(string name);
    string GetVariableString(string name);
    string GetVariableVersion(string name);
    void SetVariableNumeric(string name, long value);
    void SetVariableString(string name, string value, bool formatted);
    void Log(LogLevel level, string message);
}
