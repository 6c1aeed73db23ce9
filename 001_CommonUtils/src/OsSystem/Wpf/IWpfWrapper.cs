using System.Windows.Forms;

namespace CommonUtils.OsSystem.Wpf
{
    /// <summary>
    /// The system power status.
    /// </summary>
    public interface IWpfWrapper
    {
        PowerLineStatus GetPowerLineStatus();

        /// <summary>
        /// Remaining battery charge as a fraction from 0 to 1, or 255 when unknown.
        /// </summary>
        float GetBatteryLifePercent();
    }
}
