namespace BRIVIRIO.Core.InstallStages
{
    /// <summary>
    /// Marker interface of the install stages (detect, plan, cache, apply).
    /// </summary>
    public interface IInstallStage
    {
    }
}
