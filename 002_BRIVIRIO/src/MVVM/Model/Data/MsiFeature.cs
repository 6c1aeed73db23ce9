/*
 * Observable model of one MSI feature. Only ActionState raises PropertyChanged, under the literal
 * name "ActionState". A binding to IsSelected, FeatureState or any other property does not see
 * changes made to them in code.
 */
using System.ComponentModel;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Data
{
    public class MsiFeature : INotifyPropertyChanged
    {
        private FeatureState m_actionState;
        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }
        public string DisplayName { get; set; }
        public bool IsOptional { get; set; }
        public bool IsSelected { get; set; }
        public FeatureState FeatureState { get; set; }

        public FeatureState ActionState
        {
            get => m_actionState;

            set
            {
                m_actionState = value;
                OnPropertyChange("ActionState");
            }
        }

        private void OnPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
