/*
 * Code-behind for a view that takes its view model in the constructor, sets it as DataContext
 * before loading the XAML, and exposes it typed back.
 */
using CommonUtils.Testing;

namespace BRIVIRIO.MVVM.View;

[ExcludeFromCodeCoverage]
public partial class ProgressView : AccessibleView {
   protected BRIVIRIO.MVVM.ViewModel.IProgressViewModel? ProgressViewModel {
      get {
         return DataContext as BRIVIRIO.MVVM.ViewModel.IProgressViewModel;
      }
   }

   public ProgressView(BRIVIRIO.MVVM.ViewModel.IProgressViewModel progressViewModel) {
      DataContext = progressViewModel;
      InitializeComponent();
   }
}
