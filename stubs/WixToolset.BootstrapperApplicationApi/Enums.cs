// Stand-in for the enums of the WiX bootstrapper application API: the values the bootstrapper application names.
namespace WixToolset.BootstrapperApplicationApi;

/// <summary>Action the bundle is run for (stored as the number in WixBundleAction).</summary>
public enum LaunchAction { Unknown, Help, Layout, Uninstall, Cache, Install, Modify, Repair }

/// <summary>UI level of the run (stored as the number in WixBundleUILevel).</summary>
public enum Display { Unknown, Embedded, None, Passive, Full }

/// <summary>Why the bundle was resumed.</summary>
public enum ResumeType { None, Interrupted, Reboot, Suspend }

/// <summary>Relation of this run to the bundle that started it (stored as the number in WixBundleRelationType).</summary>
public enum RelationType { None, Detect, Upgrade, Addon, Patch, Dependent, Update }

/// <summary>State requested for a package or bundle during plan.</summary>
public enum RequestState { None, ForceAbsent, Absent, Cache, Present, Mend, Repair }

/// <summary>Detected state of a package.</summary>
public enum PackageState { Unknown, Absent, Present }

/// <summary>State of an MSI feature.</summary>
public enum FeatureState { Unknown, Absent, Advertised, Local, Source }

/// <summary>Action executed for a package.</summary>
public enum ActionState { None, Uninstall, Install, Modify, Repair }

/// <summary>Cache behaviour of a package (WixPackageProperties/@Cache).</summary>
public enum BOOTSTRAPPER_CACHE_TYPE { Remove, Keep, Force }

/// <summary>What the engine does once apply is complete.</summary>
public enum BOOTSTRAPPER_APPLYCOMPLETE_ACTION { None, Restart }

/// <summary>What the engine does at shutdown.</summary>
public enum BOOTSTRAPPER_SHUTDOWN_ACTION { None, Restart }

/// <summary>Restart need reported by an executed package.</summary>
public enum ApplyRestart { None, RestartRequired, RestartInitiated }

/// <summary>Answer to a message or recommended action.</summary>
public enum Result { None, Error, Ok, Cancel, Abort, Retry, Ignore, Yes, No }

/// <summary>Level of an engine log line.</summary>
public enum LogLevel { None, Standard, Verbose, Debug, Error }
