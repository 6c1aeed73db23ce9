using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel.Components;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BRIVIRIO.MVVM.View
{
    [ExcludeFromCodeCoverage]
    public class AccessibleView : UserControl
    {
        public AccessibleView()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object s, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new System.Action
            (
                delegate ()
                {
                    // Views without an InvisibleAnnounceText element are skipped; focusing it
                    // makes screen readers read the page's hidden announce text.
                    var InvisibleAnnounceText = FindName("InvisibleAnnounceText") as UIElement;
                    InvisibleAnnounceText?.Focus();
                }
            ));
        }
    }
}
