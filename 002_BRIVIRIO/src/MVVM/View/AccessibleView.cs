/*
 * Moves focus into the view's content once it loads, for keyboard and screen-reader users. The
 * Loaded event calls FocusInitialElement, which queues two dispatcher steps. The first focuses an
 * element named InvisibleAnnounceText if the XAML defines one. The second, at idle priority,
 * focuses the first usable descendant other than that element.
 */
using CommonUtils.Testing;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace BRIVIRIO.MVVM.View
{
    [ExcludeFromCodeCoverage]
    public class AccessibleView : UserControl
    {
        public AccessibleView()
        {
            // Focus first visible and focusable UI Element
            this.Focusable = false;
            // Neither focus nor tab navigation stops on the container itself, only on its content.
            this.IsTabStop = false;

            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object s, RoutedEventArgs e)
        {
            FocusInitialElement();
        }

        public void FocusInitialElement()
        {
            // The inner ApplicationIdle step is queued from inside this Render step, so it runs
            // after the announce text has received focus.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                // First, prefer invisible text that an assistive technology should voice
                UIElement? invisibleVoiceText = this.FindName("InvisibleAnnounceText") as UIElement;
                if (invisibleVoiceText != null)
                {
                    SetKeyboardFocus(invisibleVoiceText);
                }

                // Then, move the focus to the first usable element inside of the content
                this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    // The announce element is excluded; otherwise the search could return it again
                    // and the content would never receive focus.
                    UIElement? visualFocusedContent = FindFirstFocusableDescendant(this, invisibleVoiceText);
                    if (visualFocusedContent != null)
                    {
                        SetKeyboardFocus(visualFocusedContent);
                    }
                }));
            }));
        }

        /// <summary>
        /// Depth-first in visual child order: a matching child is returned without searching inside
        /// it, and a child that doesn't match is searched before its next sibling. Returns null
        /// when nothing qualifies.
        /// </summary>
        private UIElement? FindFirstFocusableDescendant(DependencyObject parent, UIElement? excludedElement)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // IsVisible also becomes false when an ancestor is hidden, which the Visibility
                // check alone does not catch.
                if (child is UIElement visual
                    && visual != excludedElement
                    && visual.Focusable
                    && visual.IsEnabled
                    && visual.Visibility == Visibility.Visible
                    && visual.IsVisible)
                {
                    return visual;
                }

                UIElement? descendant = FindFirstFocusableDescendant(child, excludedElement);
                if (descendant != null)
                {
                    return descendant;
                }
            }

            return null;
        }

        private void SetKeyboardFocus(UIElement element)
        {
            // Records logical focus on this view and sets keyboard focus, then announces the
            // change to assistive technology.
            FocusManager.SetFocusedElement(this, element);
            Keyboard.Focus(element);
            element.Focus();
            RaiseAutomationFocusChanged(element);
        }

        private void RaiseAutomationFocusChanged(UIElement element)
        {
            if (element is not FrameworkElement frameworkElement)
            {
                return;
            }

            // Reuses the element's existing automation peer or creates one; an element that yields
            // no peer raises no event.
            var automationPeer = UIElementAutomationPeer.FromElement(frameworkElement)
                                 ?? UIElementAutomationPeer.CreatePeerForElement(frameworkElement);
            if (automationPeer == null)
            {
                return;
            }

            automationPeer.RaiseAutomationEvent(AutomationEvents.AutomationFocusChanged);
        }
    }
}
