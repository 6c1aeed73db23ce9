/*
 * Code-behind for a view that binds its injected view model as DataContext, loads the XAML, then
 * sets the LoadingIcon element spinning.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CommonUtils.Testing;

namespace BRIVIRIO.MVVM.View;

[ExcludeFromCodeCoverage]
public partial class SummaryView : AccessibleView {
   protected BRIVIRIO.MVVM.ViewModel.ISummaryViewModel? SummaryViewModel {
      get {
         return DataContext as BRIVIRIO.MVVM.ViewModel.ISummaryViewModel;
      }
   }

   public SummaryView(BRIVIRIO.MVVM.ViewModel.ISummaryViewModel summaryViewModel) {
      DataContext = summaryViewModel;
      InitializeComponent();
      DoubleAnimation rotateAnimation = new DoubleAnimation {
         From = 0,
         To = 360,
         Duration = new Duration(TimeSpan.FromSeconds(2)),
         RepeatBehavior = RepeatBehavior.Forever
      };
      // LoadingIcon exists only after InitializeComponent, so this comes last; the Angle of its
      // render transform runs from 0 to 360 degrees every two seconds, forever.
      LoadingIcon.RenderTransform.BeginAnimation(RotateTransform.AngleProperty, rotateAnimation);
   }
}
