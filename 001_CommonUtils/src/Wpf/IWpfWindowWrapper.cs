using System;

namespace CommonUtils.Wpf
{
    /// <summary>
    /// A WPF window that other threads can hand to native code by its handle.
    /// </summary>
    public interface IWpfWindowWrapper
    {
        /// <summary>
        /// The native window handle, taken on the UI thread when the wrapper was built, so any
        /// thread may read it.
        /// </summary>
        IntPtr WindowHandle { get; }

        /// <summary>
        /// Shows the window; modally (returning when it closes) when showDialog is true. Call on
        /// the window's thread.
        /// </summary>
        void Show(bool showDialog);

        /// <summary>
        /// Closes the window. Call on the window's thread.
        /// </summary>
        void Close();
    }
}
