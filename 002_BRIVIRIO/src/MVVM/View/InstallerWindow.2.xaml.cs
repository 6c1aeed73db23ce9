using CommonUtils.Testing;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.MVVM.ViewModel;
using BRIVIRIO.MVVM.ViewModel.Components;
using MaterialDesignThemes.Wpf;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WpfAnimatedGif;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for InstallerWindow.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class InstallerWindow : Window
    {
        private int _tabControlIndex;

        protected IInstallWindowViewModel InstallWindowViewModel { get { return DataContext as IInstallWindowViewModel; } }

        public InstallerWindow(IInstallWindowViewModel installWindowViewModel)
        {
            InitializeComponent();
            _tabControlIndex = 0;
            DataContext = (IInstallWindowViewModel)installWindowViewModel;
            WindowTabControl.SelectionChanged += WindowTabControlSelectionChanged;
            WindowTabControl.Items.CurrentChanging += WindowTabControl_Items_CurrentChanging;
        }

        private void WindowTabControl_Items_CurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            if (FocusManager.GetFocusedElement(this) is UIElement keyboardFocus)
            {
                keyboardFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                InvalidateVisual();
            }
            // A tab change is accepted only once per AllowTabChange grant; any other change, such
            // as a click on a tab header, is undone by restoring the last accepted index.
            if (InstallWindowViewModel.AllowTabChange)
            {
                this._tabControlIndex = InstallWindowViewModel.TabControlSelectedIndex;
                InstallWindowViewModel.AllowTabChange = false;
            }
            else
                InstallWindowViewModel.TabControlSelectedIndex = this._tabControlIndex;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
			// While the bundle is applying, closing is cancelled, but CloseWindow is still called
			// so the view model can react to the request.
			if (InstallWindowViewModel.InstallerModel.State == InstallerState.Applying)
				e.Cancel = true;
			InstallWindowViewModel.CloseWindow();
        }

		private void DialogHost_DialogOpened(object sender, DialogOpenedEventArgs eventArgs)
		{
			// The header GIF is paused while a pop-up dialog is open and resumed when it closes.
			ImageBehavior.GetAnimationController(WifiSignalAnimation).Pause();
		}

		private void DialogHost_DialogClosed(object sender, DialogClosedEventArgs e)
		{
			// The parameter sent by the close command is read as a string; a missing or non-string
			// parameter passes null to the handler.
			var keyword = e.Parameter as string;
			InstallWindowViewModel.HandlePopupDialogCloseEvent(keyword);
			ImageBehavior.GetAnimationController(WifiSignalAnimation).Play();
		}

		private void WindowTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			InstallWindowViewModel.WindowTabControlSelectionChanged();
			var animation = new DoubleAnimation
			{
				From = 0.0,
				To = 1.0,
				Duration = new Duration(new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 0, milliseconds: 400)),
				FillBehavior = FillBehavior.Stop
			};
			// Clearing the running opacity animation first restarts the 400 ms fade-in from 0 on
			// every tab switch; FillBehavior.Stop returns opacity to its base value afterwards.
			InstallWindowViewModel.WindowTabs[InstallWindowViewModel.TabControlSelectedIndex].View.BeginAnimation(OpacityProperty, null);
			InstallWindowViewModel.WindowTabs[InstallWindowViewModel.TabControlSelectedIndex].View.BeginAnimation(OpacityProperty, animation);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var tabItems = WindowTabControl.Items.OfType<IWindowTabItemViewModel>().ToList();
			foreach (var tabItem in tabItems)
			{
				// Tab headers are made unfocusable so Tab key navigation skips them and the wizard
				// moves only through its buttons.
				var container = WindowTabControl.ItemContainerGenerator.ContainerFromItem(tabItem) as TabItem;
				container.Focusable = false;
			}
		}
	}
}
