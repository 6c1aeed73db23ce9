namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Skips the INF file name rewrite applied to plain INF packages when engine data is merged.
/// </summary>
public class InfExtensionPackage : InfPackage
{
}
