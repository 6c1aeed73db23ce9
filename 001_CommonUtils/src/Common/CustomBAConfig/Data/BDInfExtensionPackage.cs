namespace BRIVIRIO.Common.CustomBAConfig.Data
{
    /// <summary>
    /// An extension INF package; its INF files are checked against the blocked extensions.
    /// </summary>
    public class BDInfExtensionPackage : BDInfPackage
    {
    }
}
