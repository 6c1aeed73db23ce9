/*
 * Extends IBundleBase with installation modes: a settable default mode name, an observable map of
 * modes keyed by string, and a read-only current InstallationMode.
 */
using System.ComponentModel;

using CommonUtils.Wpf;

using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;

namespace BRIVIRIO.MVVM.Model.Data
{
    public interface IBundle : IBundleBase, INotifyPropertyChanged
    {
        string DefaultInstallationMode { get; set; }
        ObservableDictionary<string, InstallationMode> InstallationModes { get; }
        InstallationMode InstallationMode { get; }
    }
}
