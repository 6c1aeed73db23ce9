/*
 * INF package variant that GetBABundleData leaves out of the INF payload path rewrite.
 */
namespace BRIVIRIO.MVVM.Model.Data
{
    public class InfExtensionPackage : InfPackage
    {
    }
}
