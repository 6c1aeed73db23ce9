using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ProgressView : AccessibleView
    {
        protected IProgressViewModel ProgressViewModel { get { return DataContext as ProgressViewModel; } }
        public ProgressView(IProgressViewModel progressViewModel)
        {
            // DataContext comes first so bindings created by InitializeComponent use this view
            // model.
            DataContext = progressViewModel;
            InitializeComponent();
        }
    }
}
