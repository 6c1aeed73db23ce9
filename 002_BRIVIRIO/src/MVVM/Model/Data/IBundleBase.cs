/*
 * Observable bundle description for the UI. Each BABundle field has a member of the same name
 * here, with Packages as an ObservableDictionary of Package, plus Description and Version. Further
 * members hold blocked extensions, custom burn variables, a battery minimum, a minimum OS version,
 * RTF license text, the window flow direction and a list of unsupported adapters.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

using CommonUtils.Wpf;

using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;

namespace BRIVIRIO.MVVM.Model.Data
{
    public interface IBundleBase : INotifyPropertyChanged
    {
        string Id { get; set; }
        string DisplayName { get; set; }
        string Description { get; set; }
        Version Version { get; set; }
        string LogPathVariable { get; set; }
        bool Compressed { get; set; }
        bool PerMachine { get; set; }
        string UpgradeCode { get; set; }

        ObservableDictionary<string, Package> Packages { get; }
        ObservableHashSet<string> BlockedExtensions { get; }
        ObservableCollection<ICustomBurnVariable> CustomBurnVariables { get; }

        /// <summary>
        /// Nullable, so null stands for no battery minimum set rather than zero.
        /// </summary>
        int? MinBatteryLevel { get; set; }
        Version MinSupportedOsVersion { get; set; }
        string RtfLicense { get; set; }
        FlowDirection WindowFlowDirection { get; set; }
        ObservableHashSet<string> UnsupportedAdapterList { get; }
    }
}
