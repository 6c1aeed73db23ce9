#if !NUNIT
using MaterialDesignThemes.Wpf;
using CommonUtils.Testing;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.MVVM.ViewModel;
using BRIVIRIO.MVVM.ViewModel.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WpfAnimatedGif;

namespace BRIVIRIO.MVVM.View
{
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Interaction logic for InstallerWindow.xaml
    /// </summary>
    public partial class InstallerWindow : Window
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        protected IInstallWindowViewModel InstallWindowViewModel => DataContext as IInstallWindowViewModel;

        public InstallerWindow(IInstallWindowViewModel installWindowViewModel) : base()
        {
            InitializeComponent();
            _tabControlIndex = 0;
            DataContext = installWindowViewModel;
            WindowTabControl.SelectionChanged += WindowTabControlSelectionChanged;
            WindowTabControl.Items.CurrentChanging += WindowTabControl_Items_CurrentChanging;
            ContentRendered += InstallerWindow_ContentRendered;
            SourceInitialized += InstallerWindow_SourceInitialized;
            PreviewKeyDown += InstallerWindow_PreviewKeyDown;
            PreviewGotKeyboardFocus += InstallerWindow_PreviewGotKeyboardFocus;
        }

        private void InstallerWindow_SourceInitialized(object sender, EventArgs e)
        {
            _hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            _hwndSource?.AddHook(InstallerWindow_WndProc);
        }

        private IntPtr InstallerWindow_WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN)
            {
                if (IsActive)
                {
                    Key inputKey = KeyInterop.KeyFromVirtualKey((int)wParam.ToInt64());
                    if (IsDirectionalNavigationKey(inputKey))
                    {
                        _lastNavigationInputWasArrow = true;
                        _lastNavigationInputWasTab = false;
                        _lastTabInputWasShift = false;
                        KeyEventArgs directionalKeyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, _hwndSource, Environment.TickCount, inputKey)
                        {
                            RoutedEvent = Keyboard.PreviewKeyDownEvent
                        };
                        HandleInstallerNavigationKey(directionalKeyEvent);
                        handled = directionalKeyEvent.Handled;
                    }
                }
            }

            return IntPtr.Zero;
        }

        private void InstallerWindow_ContentRendered(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)FocusSelectedViewInitialElement);
        }

        private void WindowTabControl_Items_CurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            UIElement previouslyFocusedElement = FocusManager.GetFocusedElement(this) as UIElement;
            if (previouslyFocusedElement != null)
            {
                previouslyFocusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                InvalidateVisual();
            }

            if (InstallWindowViewModel.AllowTabChange)
            {
                _tabControlIndex = InstallWindowViewModel.TabControlSelectedIndex;
                InstallWindowViewModel.AllowTabChange = false;
            }
            else
            {
                InstallWindowViewModel.TabControlSelectedIndex = _tabControlIndex;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (InstallWindowViewModel.InstallerModel.State == InstallerState.Applying)
            {
                e.Cancel = true;
            }
            else
            {
                _hwndSource?.RemoveHook(InstallerWindow_WndProc);
                SourceInitialized -= InstallerWindow_SourceInitialized;
                ContentRendered -= InstallerWindow_ContentRendered;
                PreviewKeyDown -= InstallerWindow_PreviewKeyDown;
                PreviewGotKeyboardFocus -= InstallerWindow_PreviewGotKeyboardFocus;
            }

            InstallWindowViewModel.CloseWindow();
        }

        private void DialogHost_DialogOpened(object sender, DialogOpenedEventArgs eventArgs)
        {
            ImageBehavior.GetAnimationController(WifiSignalAnimation).Pause();
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)FocusPopupInitialElement);
        }

        private void DialogHost_DialogClosed(object sender, DialogClosedEventArgs e)
        {
            string action = e.Parameter as string;
            InstallWindowViewModel.HandlePopupDialogCloseEvent(action);
            ImageBehavior.GetAnimationController(WifiSignalAnimation).Play();
        }

        private void WindowTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InstallWindowViewModel.WindowTabControlSelectionChanged();

            DoubleAnimation fadeAnimation = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = new TimeSpan(0, 0, 0, 0, 400),
                FillBehavior = FillBehavior.Stop
            };

            // Clear the animations on the target element
            InstallWindowViewModel.WindowTabs[InstallWindowViewModel.TabControlSelectedIndex].View.BeginAnimation(OpacityProperty, null);
            InstallWindowViewModel.WindowTabs[InstallWindowViewModel.TabControlSelectedIndex].View.BeginAnimation(OpacityProperty, fadeAnimation);
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)FocusSelectedViewInitialElement);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The tab headers shown above the installer would otherwise break tab navigation within the selected view
            foreach (IWindowTabItemViewModel tabItem in WindowTabControl.Items.OfType<IWindowTabItemViewModel>().ToList())
            {
                (WindowTabControl.ItemContainerGenerator.ContainerFromItem(tabItem) as TabItem).Focusable = false;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)FocusSelectedViewInitialElement);
        }

        private void FocusSelectedViewInitialElement()
        {
            UserControl selectedView = GetSelectedView();
            if (selectedView == null)
            {
                return;
            }

            if (selectedView is AccessibleView accessibleView)
            {
                accessibleView.FocusInitialElement();
                return;
            }

            UIElement initialElement = GetSelectedViewInitialElement();
            if (initialElement == null)
            {
                return;
            }

            SetKeyboardFocus(initialElement);
        }

        private void InstallerWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _lastNavigationInputWasArrow = IsDirectionalNavigationKey(e.Key);
            _lastNavigationInputWasTab = e.Key == Key.Tab;
            _lastTabInputWasShift = _lastNavigationInputWasTab && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);

            HandleInstallerNavigationKey(e);
        }

        private void InstallerWindow_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (_lastNavigationInputWasTab)
            {
                RedirectTabFocusAwayFromReadableContent(e);
                if (e.Handled)
                {
                    return;
                }
            }

            if (!_lastNavigationInputWasArrow || _redirectingArrowFocus)
            {
                return;
            }

            UIElement newFocus = e.NewFocus as UIElement;
            if (IsSelectedViewElement(newFocus) && !IsArrowReadableElement(newFocus))
            {
                RedirectArrowFocusToVersionProxy(e);
                return;
            }

            if (!IsFooterButton(newFocus))
            {
                return;
            }

            RedirectArrowFocusToVersionProxy(e);
        }

        private void RedirectArrowFocusToVersionProxy(KeyboardFocusChangedEventArgs e)
        {
            if (_redirectingArrowFocus)
            {
                return;
            }

            e.Handled = true;
            _redirectingArrowFocus = true;

            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                try
                {
                    SetKeyboardFocus(VersionFocusProxy);
                }
                finally
                {
                    _redirectingArrowFocus = false;
                }
            }));
        }

        private void RedirectTabFocusAwayFromReadableContent(KeyboardFocusChangedEventArgs e)
        {
            UIElement newFocus = e.NewFocus as UIElement;
            if (newFocus == null || !IsSelectedViewElement(newFocus) || IsTabInteractiveElement(newFocus) || IsFooterButton(newFocus))
            {
                return;
            }

            UIElement redirectTarget = _lastTabInputWasShift
                ? GetPreviousTabInteractiveElement(newFocus) ?? GetLastFocusableFooterAction()
                : GetNextTabInteractiveElement(newFocus) ?? GetFirstFocusableFooterAction();

            if (redirectTarget == null)
            {
                return;
            }

            e.Handled = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                SetKeyboardFocus(redirectTarget);
            }));
        }

        private void HandleInstallerNavigationKey(KeyEventArgs e)
        {
            if (InstallerDialogHost.IsOpen)
            {
                HandlePopupNavigationKey(e);
                return;
            }

            if (TryHandleInitialNavigationKey(e))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Up:
                    HandleUpNavigation(e);
                    break;

                case Key.Down:
                    HandleDownNavigation(e);
                    break;

                case Key.Left:
                case Key.Right:
                    HandleHorizontalFromVersionProxy(e);

                    if (!e.Handled)
                    {
                        HandleHorizontalFromSelectedView(e);
                    }

                    if (!e.Handled)
                    {
                        HandleHorizontalOnFooterButtons(e);
                    }

                    break;
            }
        }

        private bool IsDirectionalNavigationKey(Key key)
        {
            return key == Key.Up || key == Key.Down || key == Key.Right || key == Key.Left;
        }

        private void FocusPopupInitialElement()
        {
            UIElement initialElement = GetPopupInitialReadableElement();
            if (initialElement == null)
            {
                return;
            }

            SetKeyboardFocus(initialElement);
        }

        private void HandlePopupNavigationKey(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                    FocusPopupInitialElement();
                    e.Handled = true;
                    break;
            }
        }

        private UIElement GetPopupInitialReadableElement()
        {
            if (PopupDialogText.Visibility != Visibility.Visible || !PopupDialogText.IsVisible || !PopupDialogText.IsEnabled || !PopupDialogText.Focusable)
            {
                return null;
            }

            return PopupDialogText;
        }

        private bool TryHandleInitialNavigationKey(KeyEventArgs e)
        {
            UIElement focusedElement = GetFocusedElement();
            if (IsInstallerNavigationElement(focusedElement))
            {
                return false;
            }

            UIElement initialElement = GetSelectedViewInitialElement();
            if (initialElement == null)
            {
                return false;
            }

            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                    SetKeyboardFocus(initialElement);
                    break;
                default:
                    return false;
            }

            e.Handled = true;
            return true;
        }

        private bool IsInstallerNavigationElement(UIElement element)
        {
            if (element == null)
            {
                return false;
            }

            if (IsSelectedViewElement(element))
            {
                return true;
            }

            if (element == VersionFocusProxy)
            {
                return true;
            }

            return IsFooterButton(element);
        }

        private bool IsFooterButton(UIElement element)
        {
            if (element == null)
            {
                return false;
            }

            UIElement[] buttons =
            {
                BackButton,
                NextButton,
                NextInvisibleText,
                RepairButton,
                ModifyButton,
                UninstallButton,
                CancelButton,
                FinishButton
            };

            return Array.Exists(buttons, button => button == element || button.IsAncestorOf(element));
        }

        private UIElement GetFirstFocusableFooterAction()
        {
            UIElement[] footerElements =
            {
                BackButton,
                NextButton,
                NextInvisibleText,
                RepairButton,
                ModifyButton,
                UninstallButton,
                CancelButton,
                FinishButton
            };

            foreach (UIElement footerElement in footerElements)
            {
                if (footerElement.Visibility == Visibility.Visible && footerElement.Focusable && footerElement.IsEnabled && footerElement.IsVisible)
                {
                    return footerElement;
                }
            }

            return null;
        }

        private UIElement GetLastFocusableFooterAction()
        {
            UIElement[] footerElements =
            {
                BackButton,
                NextButton,
                NextInvisibleText,
                RepairButton,
                ModifyButton,
                UninstallButton,
                CancelButton,
                FinishButton
            };

            for (int i = footerElements.Length - 1; i >= 0; i--)
            {
                UIElement footerElement = footerElements[i];
                if (footerElement.Visibility == Visibility.Visible && footerElement.Focusable && footerElement.IsEnabled && footerElement.IsVisible)
                {
                    return footerElement;
                }
            }

            return null;
        }

        private void HandleHorizontalFromSelectedView(KeyEventArgs e)
        {
            UIElement focused = GetFocusedElement();

            if (focused == null || !IsSelectedViewElement(focused))
            {
                return;
            }

            SetKeyboardFocus(VersionFocusProxy);
            e.Handled = true;
        }

        private bool IsSelectedViewElement(UIElement element)
        {
            UserControl selectedView = GetSelectedView();
            return selectedView != null && (selectedView == element || selectedView.IsAncestorOf(element));
        }

        private UserControl GetSelectedView()
        {
            if (InstallWindowViewModel.WindowTabs.Count == 0)
            {
                return null;
            }

            int selectedIndex = InstallWindowViewModel.TabControlSelectedIndex;
            if (selectedIndex < 0 || selectedIndex >= InstallWindowViewModel.WindowTabs.Count)
            {
                return null;
            }

            return InstallWindowViewModel.WindowTabs[selectedIndex].View;
        }

        private UIElement GetSelectedViewInitialElement()
        {
            UserControl selectedView = GetSelectedView();
            if (selectedView == null)
            {
                return null;
            }

            UIElement invisibleAnnounceText = selectedView.FindName("InvisibleAnnounceText") as UIElement;

            return FindFirstFocusableDescendant(selectedView, invisibleAnnounceText) ?? invisibleAnnounceText;
        }

        private UIElement GetSelectedViewLastReadableElement()
        {
            return GetSelectedViewReadableElements().LastOrDefault() ?? GetSelectedViewInitialElement();
        }

        private UIElement FindFirstFocusableDescendant(DependencyObject parent, UIElement excludedElement)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is UIElement element && element != excludedElement && IsArrowReadableElement(element))
                {
                    return element;
                }

                UIElement nestedElement = FindFirstFocusableDescendant(child, excludedElement);
                if (nestedElement != null)
                {
                    return nestedElement;
                }
            }

            return null;
        }

        private UIElement FindLastFocusableDescendant(DependencyObject parent, UIElement excludedElement)
        {
            UIElement lastFocusableElement = null;
            int childCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                UIElement nestedElement = FindLastFocusableDescendant(child, excludedElement);
                if (nestedElement != null)
                {
                    lastFocusableElement = nestedElement;
                }

                if (child is UIElement element && element != excludedElement && IsArrowReadableElement(element))
                {
                    lastFocusableElement = element;
                }
            }

            return lastFocusableElement;
        }

        private List<UIElement> GetSelectedViewReadableElements()
        {
            UserControl selectedView = GetSelectedView();

            if (selectedView == null)
            {
                return new List<UIElement>();
            }

            UIElement invisibleAnnounceText = selectedView.FindName("InvisibleAnnounceText") as UIElement;
            List<UIElement> focusableElements = new List<UIElement>();
            AddFocusableDescendants(selectedView, invisibleAnnounceText, focusableElements);

            return focusableElements;
        }

        private UIElement GetNextTabInteractiveElement(UIElement focusedElement)
        {
            List<UIElement> tabInteractiveElements = GetSelectedViewTabInteractiveElements();
            int focusedIndex = GetElementIndex(tabInteractiveElements, focusedElement);
            if (focusedIndex < 0)
            {
                return tabInteractiveElements.FirstOrDefault();
            }

            if (focusedIndex >= tabInteractiveElements.Count - 1)
            {
                return null;
            }

            return tabInteractiveElements[focusedIndex + 1];
        }

        private UIElement GetPreviousTabInteractiveElement(UIElement focusedElement)
        {
            List<UIElement> tabInteractiveElements = GetSelectedViewTabInteractiveElements();
            int focusedIndex = GetElementIndex(tabInteractiveElements, focusedElement);
            if (focusedIndex < 0)
            {
                return tabInteractiveElements.LastOrDefault();
            }

            if (focusedIndex <= 0)
            {
                return null;
            }

            return tabInteractiveElements[focusedIndex - 1];
        }

        private List<UIElement> GetSelectedViewTabInteractiveElements()
        {
            UserControl selectedView = GetSelectedView();

            if (selectedView == null)
            {
                return new List<UIElement>();
            }

            UIElement invisibleAnnounceText = selectedView.FindName("InvisibleAnnounceText") as UIElement;
            List<UIElement> tabInteractiveElements = new List<UIElement>();
            AddTabInteractiveDescendants(selectedView, invisibleAnnounceText, tabInteractiveElements);

            return tabInteractiveElements;
        }

        private void AddTabInteractiveDescendants(DependencyObject parent, UIElement excludedElement, List<UIElement> tabInteractiveElements)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is UIElement element && element != excludedElement && IsTabInteractiveElement(element))
                {
                    tabInteractiveElements.Add(element);
                }

                AddTabInteractiveDescendants(child, excludedElement, tabInteractiveElements);
            }
        }

        private int GetElementIndex(List<UIElement> elements, UIElement focusedElement)
        {
            return elements.FindIndex(element => element == focusedElement || element.IsAncestorOf(focusedElement));
        }

        private void AddFocusableDescendants(DependencyObject parent, UIElement excludedElement, List<UIElement> focusableElements)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is UIElement element && element != excludedElement && IsArrowReadableElement(element))
                {
                    focusableElements.Add(element);
                }

                AddFocusableDescendants(child, excludedElement, focusableElements);
            }
        }

        private bool IsArrowReadableElement(UIElement element)
        {
            if (element == null || !element.Focusable || !element.IsEnabled || element.Visibility != Visibility.Visible || !element.IsVisible)
            {
                return false;
            }

            if (element is TextBlock || element is TextBoxBase || element is ProgressBar)
            {
                return true;
            }

            return !(element is Control);
        }

        private bool IsTabInteractiveElement(UIElement element)
        {
            return element != null && element.Focusable && element.IsEnabled && element.Visibility == Visibility.Visible && element.IsVisible && element is ButtonBase;
        }

        private void HandleUpNavigation(KeyEventArgs e)
        {
            UIElement focused = GetFocusedElement();

            if (focused != null && IsSelectedViewElement(focused))
            {
                List<UIElement> readableElements = GetSelectedViewReadableElements();
                int focusedIndex = readableElements.FindIndex(element => element == focused);

                if (focusedIndex > 0)
                {
                    SetKeyboardFocus(readableElements[focusedIndex - 1]);
                    e.Handled = true;
                }

                return;
            }

            if (focused == VersionFocusProxy)
            {
                UIElement lastReadableElement = GetSelectedViewLastReadableElement();
                if (lastReadableElement == null)
                {
                    return;
                }

                SetKeyboardFocus(lastReadableElement);
                e.Handled = true;
                return;
            }

            if (!IsFooterButton(focused))
            {
                return;
            }

            SetKeyboardFocus(VersionFocusProxy);
            e.Handled = true;
        }

        private void HandleDownNavigation(KeyEventArgs e)
        {
            UIElement focused = GetFocusedElement();

            if (focused == VersionFocusProxy)
            {
                UIElement selectedViewInitialElement = GetSelectedViewInitialElement();
                if (selectedViewInitialElement != null)
                {
                    SetKeyboardFocus(selectedViewInitialElement);
                }
                e.Handled = true;
                return;
            }

            if (IsFooterButton(focused))
            {
                SetKeyboardFocus(VersionFocusProxy);
                e.Handled = true;
                return;
            }

            if (focused == null || !IsSelectedViewElement(focused))
            {
                return;
            }

            List<UIElement> selectedViewReadableElements = GetSelectedViewReadableElements();
            int focusedIndex = selectedViewReadableElements.FindIndex(element => element == focused);

            if (focusedIndex >= 0 && focusedIndex < selectedViewReadableElements.Count - 1)
            {
                SetKeyboardFocus(selectedViewReadableElements[focusedIndex + 1]);
                e.Handled = true;
                return;
            }

            SetKeyboardFocus(VersionFocusProxy);
            e.Handled = true;
        }

        private void HandleHorizontalFromVersionProxy(KeyEventArgs e)
        {
            UIElement focused = GetFocusedElement();

            if (focused != VersionFocusProxy)
            {
                return;
            }

            e.Handled = true;
        }

        private void HandleHorizontalOnFooterButtons(KeyEventArgs e)
        {
            UIElement focused = GetFocusedElement();

            if (focused == null)
            {
                return;
            }

            if (!IsFooterButton(focused))
            {
                return;
            }

            SetKeyboardFocus(VersionFocusProxy);
            e.Handled = true;
        }

        private UIElement GetFocusedElement()
        {
            return Keyboard.FocusedElement as UIElement ?? FocusManager.GetFocusedElement(this) as UIElement;
        }

        private void SetKeyboardFocus(UIElement element)
        {
            FocusManager.SetFocusedElement(this, element);
            Keyboard.Focus(element);
            element.Focus();
            RaiseAutomationFocusChanged(element);
        }

        private void RaiseAutomationFocusChanged(UIElement element)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }

            AutomationPeer automationPeer = UIElementAutomationPeer.FromElement(frameworkElement) ?? UIElementAutomationPeer.CreatePeerForElement(frameworkElement);
            if (automationPeer == null)
            {
                return;
            }

            automationPeer.RaiseAutomationEvent(AutomationEvents.AutomationFocusChanged);
        }

        private double GetTopRelativeToWindow(UIElement element)
        {
            try
            {
                Point relativeLocation = element.TransformToAncestor(this).Transform(new Point(0, 0));
                return relativeLocation.Y;
            }
            catch (InvalidOperationException)
            {
                return 0;
            }
        }

        private int _tabControlIndex;
        private HwndSource _hwndSource;
        private bool _lastNavigationInputWasArrow;
        private bool _lastNavigationInputWasTab;
        private bool _lastTabInputWasShift;
        private bool _redirectingArrowFocus;
    }
}
#endif
