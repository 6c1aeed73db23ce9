using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for WelcomeView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class WelcomeView : AccessibleView
    {
        protected IWelcomeViewModel WelcomeViewModel { get { return DataContext as WelcomeViewModel; } }

        public WelcomeView(IWelcomeViewModel welcomeViewModel)
        {
            // DataContext comes first so bindings created by InitializeComponent use this view
            // model.
            DataContext = welcomeViewModel;
            InitializeComponent();
        }
    }
}
