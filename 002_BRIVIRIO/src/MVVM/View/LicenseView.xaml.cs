/*
 * Code-behind for a view that takes its view model in the constructor, sets it as DataContext
 * before loading the XAML, and exposes it typed.
 */
using CommonUtils.Testing;

namespace BRIVIRIO.MVVM.View;

[ExcludeFromCodeCoverage]
public partial class LicenseView : AccessibleView {
   protected BRIVIRIO.MVVM.ViewModel.ILicenseViewModel? LicenseViewModel {
      get {
         return DataContext as BRIVIRIO.MVVM.ViewModel.ILicenseViewModel;
      }
   }

   public LicenseView(BRIVIRIO.MVVM.ViewModel.ILicenseViewModel licenseViewModel) {
      DataContext = licenseViewModel;
      InitializeComponent();
   }
}
