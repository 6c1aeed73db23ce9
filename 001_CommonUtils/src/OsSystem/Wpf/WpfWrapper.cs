/*
 * Reads the live power status from Windows Forms SystemInformation on every call; nothing is
 * cached between calls.
 */
using System.Windows.Forms;

namespace CommonUtils.OsSystem.Wpf
{
    public class WpfWrapper : IWpfWrapper
    {
        public virtual PowerLineStatus GetPowerLineStatus()
        {
            return SystemInformation.PowerStatus.PowerLineStatus;
        }

        public virtual float GetBatteryLifePercent()
        {
            return SystemInformation.PowerStatus.BatteryLifePercent;
        }
    }
}
