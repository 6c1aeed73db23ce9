// Stand-in for the MaterialDesignThemes icon kinds: the names the bootstrapper uses.
namespace MaterialDesignThemes.Wpf;

/// <summary>Icon names. 190 is the popup's default icon (a warning).</summary>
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
    WarningOutline = 190
}
