using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;
using System.Windows.Navigation;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for FinishView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FinishView : AccessibleView
    {
        protected IFinishViewModel FinishViewModel { get { return DataContext as FinishViewModel; } }

        public FinishView(IFinishViewModel finishViewModel)
        {
            DataContext = finishViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// The link's target URI is passed as a string; the view model decides how the folder is
        /// opened.
        /// </summary>
        private void LogFolderLink_RequestNavigate(object sender, RequestNavigateEventArgs e) => FinishViewModel.OpenLogFolder(e.Uri.ToString());
    }
}
