/*
 * Code-behind for a view that takes its view model in the constructor, sets it as DataContext
 * before loading the XAML, and exposes it typed.
 */
using CommonUtils.Testing;

namespace BRIVIRIO.MVVM.View;

[ExcludeFromCodeCoverage]
public partial class WelcomeView : AccessibleView {
   protected BRIVIRIO.MVVM.ViewModel.IWelcomeViewModel? WelcomeViewModel {
      get {
         return DataContext as BRIVIRIO.MVVM.ViewModel.IWelcomeViewModel;
      }
   }

   public WelcomeView(BRIVIRIO.MVVM.ViewModel.IWelcomeViewModel welcomeViewModel) {
      DataContext = welcomeViewModel;
      InitializeComponent();
   }
}
