using System.Windows;

namespace CommonUtils.Wpf
{
    public interface IWpfWindowWrapperProvider
    {
        /// <summary>
        /// Wraps the window. Call on the window's thread.
        /// </summary>
        IWpfWindowWrapper GetWpfWindowWrapper(Window window);
    }
}
