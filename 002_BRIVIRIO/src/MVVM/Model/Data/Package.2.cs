using CommonUtils.Wpf;
using System.Windows;
using System;
using MaterialDesignThemes.Wpf;
using WixToolset.BootstrapperApplicationApi;
using System.ComponentModel;
using System.Collections.Generic;

namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Only ActionState raises change notifications. Setting PackageState, Version or the other
/// properties does not update bindings.
/// </summary>
public abstract class Package : INotifyPropertyChanged
{
    #region class variables
    private WixToolset.BootstrapperApplicationApi.ActionState m_actionState;
    #endregion class variables

    #region properties
    public abstract PackIconKind PackIconKind { get; }
    public string Id { get; set; }
    public String DisplayName { get; set; }
    public String Description { get; set; }
    public Visibility ShowVersion { get; set; }
    public bool ShowInSummary { get; set; }
    public bool IsOptional { get; set; }
    public bool IsInstallable { get; set; }
    /// <summary>
    /// Set from INF data, or from engine data for MSI and bundled packages; null for all other
    /// packages.
    /// </summary>
    public Version Version { get; set; }
    public bool Vital { get; set; }
    public bool Permanent { get; set; }
    public String LogPathVariable { get; set; }
    public String RollbackLogPathVariable { get; set; }
    public bool Compressed { get; set; }
    public BOOTSTRAPPER_CACHE_TYPE Cache { get; set; }
    public PackageState PackageState { get; set; }
    public ActionState ActionState
    {
        get => m_actionState;
        set
        {
            m_actionState = value;
            OnPropertyChange(nameof(ActionState));
        }
    }
    public List<Payload> Payloads { get; set; }
    #endregion properties

    #region constructor
    public Package()
    {
        // Goes through the setter, but no handler can be attached yet, so nothing is notified.
        ActionState = ActionState.None;
        Payloads = new List<Payload>();
    }

    private void OnPropertyChange(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion constructor
    #region public methods
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion public methods
}
