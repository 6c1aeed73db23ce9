/*
 * Code-behind for a view that takes its view model in the constructor, sets it as DataContext
 * before loading the XAML, and exposes it typed.
 */
using CommonUtils.Testing;

namespace BRIVIRIO.MVVM.View;

[ExcludeFromCodeCoverage]
public partial class ModifyView : AccessibleView {
   protected BRIVIRIO.MVVM.ViewModel.IModifyViewModel? ModifyViewModel {
      get {
         return DataContext as BRIVIRIO.MVVM.ViewModel.IModifyViewModel;
      }
   }

   public ModifyView(BRIVIRIO.MVVM.ViewModel.IModifyViewModel modifyViewModel) {
      DataContext = modifyViewModel;
      InitializeComponent();
   }
}
