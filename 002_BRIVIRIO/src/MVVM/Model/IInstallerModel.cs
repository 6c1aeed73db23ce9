/*
 * Central installer state, also exposed through IInstallWindowViewModel.InstallerModel: current
 * state, launch action, display level, current package and progress, bundle data, return code and
 * reboot flags, plus the localization and burn-variable providers. Its methods run the detect,
 * plan and apply stages, dispatch work to the UI thread, and handle cancelling and closing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using CommonUtils.OsSystem.ResetEventWrapper;
using CommonUtils.Wpf;

using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.ReturnCodes;

using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model
{
    public interface IInstallerModel
    {
        IWpfWindowWrapper InstallerWindowWrapper { get; set; }
        bool IsEmbedded { get; set; }
        Data.InstallerState State { get; set; }
        LaunchAction LaunchAction { get; set; }
        string CurrentPackage { get; set; }
        int CurrentProgress { get; set; }
        string RelatedBundleId { get; set; }
        Display Display { get; set; }
        Data.IBundleBase Bundle { get; }
        BAReturnCode ReturnCode { get; set; }
        bool RebootRequired { get; set; }
        bool RebootAccepted { get; set; }
        AutoResetEventWrapper RebootInteractionResetEvent { get; }
        ILocalizationProvider LocalizationProvider { get; }
        Core.BurnVariables.IBurnVariableProvider BurnVariableProvider { get; }
        List<string> BlockedInfs { get; }
        /// <summary>
        /// A ConcurrentDictionary, so entries can be added or read from more than one thread
        /// without extra locking.
        /// </summary>
        ConcurrentDictionary<string, Data.RelatedBundle> RelatedBundles { get; }

        void RunOnUIThread(System.Action action);

        void CloseInstaller();

        void CancelClicked();

        void CancelPopupClosed();

        void CancelInstallation();

        /// <summary>
        /// Named after Burn's detect, plan and apply phases, which the engine runs in that order.
        /// </summary>
        void RunDetectStage();

        void RunPlanStage();

        void RunApplyStage();

        void OpenFileExplorer(string filePath);
    }
}
