using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for SummaryView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class SummaryView : AccessibleView
    {
        protected ISummaryViewModel SummaryViewModel { get { return DataContext as SummaryViewModel; } }
        public SummaryView(ISummaryViewModel summaryViewModel)
        {
            DataContext = summaryViewModel;
            InitializeComponent();
            // Spins the loading icon one full turn (0 to 360 degrees) every 2 seconds, repeating
            // for as long as the view exists; LoadingIcon is only available after
            // InitializeComponent.
            var doubleAnimation = new DoubleAnimation
            {
                From = 0.0,
                To = 360,
                Duration = new Duration(new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 2, milliseconds: 0)),
                RepeatBehavior = RepeatBehavior.Forever
            };
            LoadingIcon.RenderTransform.BeginAnimation(RotateTransform.AngleProperty, doubleAnimation);
        }
    }
}
