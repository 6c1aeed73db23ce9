/*
 * Contract for a summary panel that lists string-keyed packages for one WiX bootstrapper
 * ActionState. Only Visibility can be set from outside.
 */
using System.Windows;

using CommonUtils.Wpf;

using BRIVIRIO.MVVM.Model.Data;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    /// <summary>
    /// One summary panel; implemented by PackagesSummaryViewModel.
    /// </summary>
    public interface IPackagesSummaryViewModel
    {
        WixToolset.BootstrapperApplicationApi.ActionState ActionState { get; }
        ObservableDictionary<string, Package> Packages { get; }
        Visibility Visibility { get; set; }
    }
}
