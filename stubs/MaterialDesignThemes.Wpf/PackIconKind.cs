// Stand-in for the MaterialDesignThemes icon kinds: the names the bootstrapper uses.
namespace MaterialDesignThemes.Wpf;

/// <summary>Icon names.</summary>
public enum PackIconKind
{
    AllInclusive = 1,
    AppFolder,
    CheckCircleOutline,
    CmdExe,
    MicrosoftAzureDevops,
    Package,
    PackageVariantClosed,
    Panel,
    RestartAlert,
    WarningOutline
}
