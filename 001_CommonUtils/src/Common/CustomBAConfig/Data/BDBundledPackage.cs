/*
 * Bundled package kind, carrying only the fields every package shares.
 */
namespace BRIVIRIO.Common.CustomBAConfig.Data
{
    public class BDBundledPackage : BDPackage
    {
    }
}
