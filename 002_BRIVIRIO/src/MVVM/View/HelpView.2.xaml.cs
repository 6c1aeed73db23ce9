using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class HelpView : AccessibleView
    {
        protected IHelpViewModel FinishViewModel { get { return DataContext as IHelpViewModel; } }

        public HelpView(IHelpViewModel helpViewModel)
        {
            DataContext = helpViewModel;
            InitializeComponent();
        }
    }
}
