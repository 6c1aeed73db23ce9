/*
 * View whose DataContext is the IHelpViewModel passed to its constructor. The DataContext is
 * assigned before InitializeComponent, and initial focus is handled by AccessibleView.
 */
using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BRIVIRIO.MVVM.View
{
    [ExcludeFromCodeCoverage]
    public partial class HelpView : AccessibleView
    {
        /// <summary>
        /// Exposes the help screen's view model.
        /// </summary>
        protected IHelpViewModel HelpViewModel => DataContext as IHelpViewModel;

        public HelpView(IHelpViewModel helpViewModel)
        {
            DataContext = helpViewModel;
            InitializeComponent();
        }
    }
}
