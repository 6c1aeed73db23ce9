using CommonUtils.Testing;
using BRIVIRIO.MVVM.ViewModel;

namespace BRIVIRIO.MVVM.View
{
    /// <summary>
    /// Interaction logic for ModifyView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ModifyView : AccessibleView
    {
        protected IModifyViewModel ModifyViewModel { get { return DataContext as IModifyViewModel; } }

        public ModifyView(IModifyViewModel modifyViewModel)
        {
            // DataContext comes first so bindings created by InitializeComponent use this view
            // model.
            DataContext = modifyViewModel;
            InitializeComponent();
        }
    }
}
