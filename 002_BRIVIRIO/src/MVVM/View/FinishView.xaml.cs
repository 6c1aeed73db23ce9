/*
 * View bound to the IFinishViewModel passed to its constructor. Navigation from the log folder
 * hyperlink is handled by passing the link's local path to OpenLogFolder on that view model.
 */
using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace BRIVIRIO.MVVM.View
{
    [ExcludeFromCodeCoverage]
    public partial class FinishView : AccessibleView
    {
        /// <summary>
        /// Null when DataContext holds an object that does not implement IFinishViewModel.
        /// </summary>
        protected IFinishViewModel FinishViewModel => DataContext as IFinishViewModel;

        public FinishView(IFinishViewModel finishViewModel)
        {
            DataContext = finishViewModel;
            InitializeComponent();
        }

        private void LogFolderLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Passes the hyperlink's NavigateUri as a local file path to the view model.
            FinishViewModel.OpenLogFolder(e.Uri.LocalPath);
        }
    }
}
