/*
 * Abstract model shared by every package type. The bundle model fills it in two passes, first from
 * the bundle definition and then from engine package data. Only ActionState raises
 * PropertyChanged; the other properties are plain auto-properties, so bindings do not see later
 * changes to them. Each subclass supplies the icon kind it is shown with.
 */
using CommonUtils.Wpf;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.MVVM.Model.Context;
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Data
{
    public abstract class Package : INotifyPropertyChanged
    {
        private ActionState m_actionState;

        public abstract PackIconKind PackIconKind { get; }
        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public Visibility ShowVersion { get; set; }
        public bool ShowInSummary { get; set; }
        public bool IsOptional { get; set; }
        public bool IsInstallable { get; set; }
        public System.Version Version { get; set; }
        public bool Vital { get; set; }
        public bool Permanent { get; set; }
        public string LogPathVariable { get; set; }
        public string RollbackLogPathVariable { get; set; }
        public bool Compressed { get; set; }
        public BOOTSTRAPPER_CACHE_TYPE Cache { get; set; }
        public PackageState PackageState { get; set; }
        public ActionState ActionState
        {
            get => m_actionState;

            set
            {
                m_actionState = value;
                OnPropertyChange("ActionState");
            }
        }
        public List<Payload> Payloads { get; set; }

        public Package()
        {
            // This goes through the setter, so the event fires, but no handler can be attached
            // yet.
            ActionState = ActionState.None;
            // Starts with an empty payload list, so code can enumerate it before engine data
            // arrives.
            Payloads = new List<Payload>();
        }

        private void OnPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
