using System;
using System.Windows;
using System.Windows.Interop;

namespace CommonUtils.Wpf
{
    public class WpfWindowWrapper : IWpfWindowWrapper
    {
        private readonly Window m_window;

        /// <summary>
        /// Creates the native window (still hidden) so its handle exists before the window is shown.
        /// </summary>
        public WpfWindowWrapper(Window window)
        {
            m_window = window;
            WindowHandle = new WindowInteropHelper(window).EnsureHandle();
        }

        public IntPtr WindowHandle { get; }

        public virtual void Show(bool showDialog)
        {
            if (showDialog)
            {
                m_window.ShowDialog();
            }
            else
            {
                m_window.Show();
            }
        }

        public virtual void Close()
        {
            m_window.Close();
        }
    }
}
