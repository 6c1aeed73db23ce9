using System.ComponentModel;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Only ActionState raises change notifications. Changes to IsSelected, FeatureState and the other
/// properties are not announced to bindings.
/// </summary>
public class MsiFeature : INotifyPropertyChanged
{
    #region class variables
    private FeatureState m_actionState;
    #endregion class variables

    #region properties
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
            OnPropertyChange(nameof(ActionState));
        }
    }
    #endregion properties

    #region public methods
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion public methods

    #region private methods
    private void OnPropertyChange(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion private methods
}
