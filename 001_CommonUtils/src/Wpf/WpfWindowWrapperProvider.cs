/*
 * Hands out a new WpfWindowWrapper for each window it is given.
 */
using CommonUtils.Win32Api;
using System.Windows;

namespace CommonUtils.Wpf
{
    public class WpfWindowWrapperProvider : IWpfWindowWrapperProvider
    {
        private readonly IWin32ApiWrapper m_win32ApiWrapper;

        public WpfWindowWrapperProvider(IWin32ApiWrapper win32ApiWrapper)
        {
            m_win32ApiWrapper = win32ApiWrapper;
        }

        public virtual IWpfWindowWrapper GetWpfWindowWrapper(Window window)
        {
            // Each call builds a new wrapper. Two calls for one window yield two wrappers with the
            // same handle, because EnsureHandle returns the existing one.
            return new WpfWindowWrapper(window);
        }
    }
}
