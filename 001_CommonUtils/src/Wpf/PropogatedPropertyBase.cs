using System.ComponentModel;

namespace CommonUtils.Wpf
{
    /// <summary>
    /// Base of the models and view models. A class subscribes OnPropogatedPropertyChangedEvent to
    /// a child's PropertyChanged and so raises the child's changes as its own, named
    /// "&lt;child type name&gt;.&lt;property&gt;"; each level up adds its type name in front, for
    /// example "InstallWindowViewModel.InstallerModel.State".
    /// </summary>
    public abstract class PropogatedPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropogatedPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(sender.GetType().Name + "." + e.PropertyName);
        }
    }
}
