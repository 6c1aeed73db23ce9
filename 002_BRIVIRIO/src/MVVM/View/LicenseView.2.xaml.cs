using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for LicenseView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class LicenseView : AccessibleView
    {
        protected ILicenseViewModel LicenseViewModel { get { return DataContext as LicenseViewModel; } }

        public LicenseView(ILicenseViewModel licenseViewModel)
        {
            // DataContext comes first so bindings created by InitializeComponent use this view
            // model.
            DataContext = licenseViewModel;
            InitializeComponent();
        }
    }
}
