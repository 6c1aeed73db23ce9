using System;
using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;
using CommonUtils.OsDebugLog;
using OsDebugLog = CommonUtils.OsDebugLog;
using CommonUtils.OsSystem.MutexWrapper;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.ReturnCodes;

namespace BRIVIRIO.Core.InstallStages
{
    /// <summary>
    /// This class implements the Apply stage for BRIVIRIO bootstrapper
    /// </summary>
    public class ApplyStage : InstallStage
    {
        /// <summary>
        /// The "Global\" prefix puts the name in the machine-wide namespace, so the wait sees
        /// holders in every session, not only the current one.
        /// </summary>
        private const string MSI_EXECUTE_MUTEX_NAME = @"Global\_MSIExecute";
        /// <summary>
        /// Milliseconds; 60000 is one minute of waiting per MSI package before its execution is
        /// cancelled.
        /// </summary>
        private const int MSI_EXECUTE_MUTEX_TIMEOUT = 60000;
        /// <summary>
        /// Set the first time a cancel is passed to the engine. Every handler below sets e.Cancel
        /// only while this is false, so a cancel request is delivered once; later events continue
        /// even though the model state stays Canceling.
        /// </summary>
        private bool _canceling;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="installStageContext"></param>
        public ApplyStage(InstallStageContext installStageContext) : base(installStageContext)
        {
            //for displaying canceling progress
            _canceling = false;
        }

        #region BRIVIRIO.UIHandler.Installer.BRIVIRIO.BAApplyStageDelegate Members

        /// <summary>
        /// Called when the BA begins applying changes to the computer. </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                String.Format("{0}(): Cancel = {1} | HResult = {2} | PhaseCount = {3}", nameof(ApplyBegin),
                    e.Cancel, e.HResult, e.PhaseCount));

            // Blocks until any open cancel prompt is answered, so the State check below sees the
            // user's final choice rather than a pending one.
            _baInteractionService.WaitForCancelInteraction();

            // The cancel is honoured at the first cancellable event after the user confirms; which
            // event that is depends on how far apply has got.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }
            else
            {
                // Applying is set only when no cancel is handed over here; after a cancel the
                // state remains Canceling.
                _installerModel.State = InstallerState.Applying;
            }
        }

        /// <summary>
        /// Called when the BA is finished applying changes to the machine.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        /// <remarks>A non-zero status turns a successful return code into <see cref="BAReturnCode.BAError" />.
        /// To restart the machine, set <see cref="ActionEventArgs{T}.Action"/> to restart.</remarks>
        public virtual void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ApplyComplete)}(): Action = {e.Action} | HResult = {e.HResult} | " +
                $"Recommendation = {e.Recommendation} | Restart = {e.Restart} | Status = {e.Status}");

            try
            {
                // A reboot code is set only for a clean run. A failed status, or a return code
                // already set by an earlier handler (for example PackageError or ElevationError),
                // is left as it is.
                if (e.Status == 0 && _installerModel.ReturnCode == BAReturnCode.Success)
                {
                    if (_installerModel.RebootRequired)
                        _installerModel.ReturnCode = BAReturnCode.RebootRequired;
                }
                //anything that is not success
                else if (_installerModel.ReturnCode == BAReturnCode.Success)
                {
                    _installerModel.ReturnCode = BAReturnCode.BAError;
                }

                // Set before any closing or reboot wait, so the UI can show the final page and
                // offer the reboot choice that the wait below depends on.
                _installerModel.State = InstallerState.Finalize;

                // Without a UI, or in a passive run that has no finish page, there is no one to ask,
                // so close the installer right away.
                if (_installerModel.Display == Display.None || _installerModel.Display == Display.Passive)
                {
                    _baInteractionService.CloseInstaller();
                }
                else if (_installerModel.RebootRequired)
                {
                    // Blocks the engine's callback until the UI signals its reboot answer. With a
                    // UI and no reboot needed, the installer is not closed here.
                    _installerModel.RebootInteractionResetEvent.WaitOne();
                    if (_installerModel.RebootAccepted)
                    {
                        // Restart is requested only when the user accepted; otherwise the engine's
                        // default action stands.
                        e.Action = BOOTSTRAPPER_APPLYCOMPLETE_ACTION.Restart;
                    }

                    _baInteractionService.CloseInstaller();
                }
            }
            catch (Exception ex)
            {
                // Any exception while finishing sets BAError regardless of the earlier return
                // code, so a failure here is never reported as success.
                OsDebugLog.Logger.Instance.Log(LogLevel.Error, ex);
                _installerModel.ReturnCode = BAReturnCode.BAError;
                _installerModel.State = InstallerState.Finalize;

                // With a UI, the user closes the installer from the final page; silent runs have
                // to be closed here or nothing would end them.
                if (_installerModel.Display == Display.None)
                {
                    _baInteractionService.CloseInstaller();
                }
            }
        }

        /// <summary>
        /// Called when the BA is about to downgrade the bundle.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ApplyDowngrade(object sender, ApplyDowngradeEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ApplyDowngrade)}(): HResult = {e.HResult} | Recommendation = {e.Recommendation} | " +
                $"Status = {e.Status}");
        }

        /// <summary>
        /// Called when the BA is beginning a transaction.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void BeginMsiTransactionBegin(object sender, BeginMsiTransactionBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(BeginMsiTransactionBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"TransactionId = {e.TransactionId}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Called when the BA has completed a transaction.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void BeginMsiTransactionComplete(object sender, BeginMsiTransactionCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(BeginMsiTransactionComplete)}(): HResult = {e.HResult} | Status = {e.Status} | " +
                $"TransactionId = {e.TransactionId}");
        }

        /// <summary>
        /// Called when the BA is committing a transaction.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void CommitMsiTransactionBegin(object sender, CommitMsiTransactionBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(CommitMsiTransactionBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"TransactionId = {e.TransactionId}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called when the BA has committed a transaction.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void CommitMsiTransactionComplete(object sender, CommitMsiTransactionCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(CommitMsiTransactionComplete)}(): Action = {e.Action} | HResult = {e.HResult} | " +
                $"Recommendation = {e.Recommendation} | Restart = {e.Restart} | Status = {e.Status} | " +
                $"TransactionId = {e.TransactionId}");
        }

        /// <summary>
        /// Called when the Burn Engine begins acquiring elevated privileges.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ElevateBegin(object sender, ElevateBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ElevateBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called when the Burn Engine has acquired elevated privileges.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ElevateComplete(object sender, ElevateCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ElevateComplete)}(): HResult = {e.HResult} | Status = {e.Status}");

            // Any non-zero elevation status overwrites the current return code. ApplyComplete
            // keeps this code because it only replaces Success.
            if (e.Status != 0)
            {
                _installerModel.ReturnCode = BAReturnCode.ElevationError; 
            }
        }

        /// <summary>
        /// Called when the BA is about to execute.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecuteBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageCount = {e.PackageCount}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called after the BA finishes executing.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ExecuteComplete(object sender, ExecuteCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecuteComplete)}(): HResult = {e.HResult} | Status = {e.Status}");
        }

        /// <summary>
        /// Called when there is an executing MSI that hs files in use.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        /// <remarks>If no value is set in <see cref="ResultEventArgs.Result">e.Result</see>, the BA has not handled the message and
        /// falls back to the default behavior of ignore.</remarks>
        public virtual void ExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            // Log only; e.Result is not set, so the engine uses its default handling.
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecuteFilesInUse)}(): Files = {e.Files} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | Recommendation = {e.Recommendation} | Result = {e.Result} | Source = {e.Source}");

        }

        /// <summary>
        /// Called when there is an executing MSI that needs to show a message.  The message may have a button/icons/be a specific type (i.e. yes/no).</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        /// <remarks>If no value is set in <see cref="ResultEventArgs.Result">e.Result</see>, the BA has not handled the message and
        /// falls back to the default behavior of ignore.</remarks>
        public virtual void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            // Log only; e.Result is left unset. e.Data is joined as is, so it must not be null.
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                    $"{nameof(ExecuteMsiMessage)}(): Data = {{{string.Join(", ", e.Data)}}} | " +
                    $"HResult = {e.HResult} | Message = {e.Message} | MessageType = {e.MessageType} | " +
                    $"PackageId = {e.PackageId} | Recommendation = {e.Recommendation} | " +
                    $"Result = {e.Result} | UIHint = {e.UIHint}");
        }

        /// <summary>
        /// Called when a package will be executed (installed).</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecutePackageBegin)}(): Action = {e.Action} | Cancel = {e.Cancel} | " +
                $"DisableExternalUiHandler = {e.DisableExternalUiHandler} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | ShouldExecute = {e.ShouldExecute} | " +
                $"UiLevel = {e.UiLevel}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin; the mutex check below still runs after a
            // cancel has been set here.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }

            // Burn only supports one MSI executing at any one time because the MSI's ui handler only supports being called by one MSI.
            // The bundle's embedded UI will prevent concurrent MSI executing, but against UI can also execute MSIs 
            // (WixInternalUIHadnler does) so we may need to check for MSIExecute.
            // For the packages we care about only acquire the mutex.
            if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId)
                && _installerModel.Bundle.Packages[e.PackageId] is MsiPackage)
            {
                // On failure the package is cancelled and the return code becomes BAError, even if
                // the earlier cancel check already set e.Cancel.
                if (!WaitForMsiExecuteMutex())
                {
                    OsDebugLog.Logger.Instance.Log(LogLevel.Error, $"Failed to acquire MSIExecute mutex, canceling package execution.");
                    _installerModel.ReturnCode = BAReturnCode.BAError; 

                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Called when the BA has finished executing a package (installing).</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        /// <remarks>A failed package that is vital or unknown sets <see cref="BAReturnCode.PackageError" />; a failed
        /// non-vital package is only logged.</remarks>
        public virtual void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecutePackageComplete)}(): Action = {e.Action} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | Recommendation = {e.Recommendation} | Restart = {e.Restart} | Status = {e.Status}");

            Package package = null;
            // Unknown package IDs leave package null; this is treated below as a vital failure.
            if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
            {
                package = _installerModel.Bundle.Packages[e.PackageId];
            }

            // Any package requesting restart marks the whole run; ApplyComplete later turns a
            // successful code into RebootRequired.
            if (e.Restart == ApplyRestart.RestartRequired)
            {
                _installerModel.RebootRequired = true;
            }

            // Related bundles are kept out of package failure handling, so their failure only logs
            // and never changes the return code.
            if (e.Status != 0 && !_installerModel.RelatedBundles.ContainsKey(e.PackageId))
            {
                // A null package fails hard as well, so an ID missing from the bundle model cannot
                // pass as non-vital.
                if (null == package || package.Vital)//Hard fail
                {
                    _installerModel.ReturnCode = BAReturnCode.PackageError;
                }
                else //no big deal - donot stop the install but log that it is failed
                {                    
                    // The return code is left untouched, so a non-vital failure still ends as
                    // success or reboot.
                    OsDebugLog.Logger.Instance.Log(LogLevel.Warning, $"Package {e.PackageId} is not vital, error will be translated to success");
                }
            } 
            else if (e.Status != 0 && _installerModel.RelatedBundles.ContainsKey(e.PackageId))
            {
                OsDebugLog.Logger.Instance.Log(LogLevel.Error, $"Related bundle {e.PackageId} failed to execute with " +
                    $"Status = {e.Status}. Its Apps & Features registration may not have been removed.");
            }
        }

        /// <summary>
        /// Called before each target in a patch is to be applied during execute.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ExecutePatchTarget(object sender, ExecutePatchTargetEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecutePatchTarget)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | TargetProductCode = {e.TargetProductCode}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called when a cancelled package is currently executing and is providing details of what process(es) are blocking it from being cancelled.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ExecuteProcessCancel(object sender, ExecuteProcessCancelEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecuteProcessCancel)}(): Action = {e.Action} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | ProcessId = {e.ProcessId} | Recommendation = {e.Recommendation}");
        }

        /// <summary>
        /// Called when the BA has made progress executing a package.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(ExecuteProgress)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"OverallPercentage = {e.OverallPercentage} | PackageId = {e.PackageId} | ProgressPercentage = {e.ProgressPercentage}");

            // Stores the engine's overall percentage, not the current package's own percentage.
            _installerModel.CurrentProgress = e.OverallPercentage;
            _installerModel.CurrentPackage = e.PackageId;
        }

        /// <summary>
        /// Called when the Burn Engine is about to launch a Win32 process that has a manifest specified a level of execution.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void LaunchApprovedExeBegin(object sender, LaunchApprovedExeBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(LaunchApprovedExeBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Called after the the Burn Engine launched a Win32 process that had a level of execution specified in its process manifest.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void LaunchApprovedExeComplete(object sender, LaunchApprovedExeCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(LaunchApprovedExeComplete)}(): HResult = {e.HResult} | ProcessId = {e.ProcessId} | " +
                $"Status = {e.Status}");
        }

        /// <summary>
        /// Called when the Burn Engine begins pausing Windows automatic updates.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void PauseAutomaticUpdatesBegin(object sender, PauseAutomaticUpdatesBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(PauseAutomaticUpdatesBegin)}(): HResult = {e.HResult}");
        }

        /// <summary>
        /// Called when the Burn Engine has finished pausing Windows automatic updates.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void PauseAutomaticUpdatesComplete(object sender, PauseAutomaticUpdatesCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(PauseAutomaticUpdatesComplete)}(): HResult = {e.HResult} | Status = {e.Status}");
        }

        /// <summary>
        /// Called when progress has been made.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void Progress(object sender, ProgressEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(Progress)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"OverallPercentage = {e.OverallPercentage} | ProgressPercentage = {e.ProgressPercentage}");

            // Progress is raised often, so a confirmed cancel usually reaches the engine here
            // first.
            _baInteractionService.WaitForCancelInteraction();

            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called when the BA is about to register the bundle.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void RegisterBegin(object sender, RegisterBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(RegisterBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"RecommendedRegistrationType = {e.RecommendedRegistrationType} | RegistrationType = {e.RegistrationType}");

            _baInteractionService.WaitForCancelInteraction();

            // Same one-shot cancel rule as in ApplyBegin.
            if (!_canceling && _installerModel.State == InstallerState.Canceling)
            {
                _canceling = true;
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Called when the BA has finished registering the bundle.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void RegisterComplete(object sender, RegisterCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(RegisterComplete)}(): HResult = {e.HResult} | Status = {e.Status}");
        }

        /// <summary>
        /// Called when the BA is beginning to rollback a transaction.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void RollbackMsiTransactionBegin(object sender, RollbackMsiTransactionBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(RollbackMsiTransactionBegin)}(): HResult = {e.HResult} | TransactionId = {e.TransactionId}");
        }

        /// <summary>
        /// Called when the BA has rolled back its transaction.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void RollbackMsiTransactionComplete(object sender, RollbackMsiTransactionCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(RollbackMsiTransactionComplete)}(): Action = {e.Action} | HResult = {e.HResult} | " +
                $"Recommendation = {e.Recommendation} | Restart = {e.Restart} | Status = {e.Status} | " +
                $"TransactionId = {e.TransactionId}");
        }

        /// <summary>
        /// Called when the BA is about to create a System Restore point as part of the bundle install.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void SystemRestorePointBegin(object sender, SystemRestorePointBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(SystemRestorePointBegin)}(): HResult = {e.HResult}");
        }

        /// <summary>
        /// Called when the BA finishes creating a System Restore point.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void SystemRestorePointComplete(object sender, SystemRestorePointCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(SystemRestorePointComplete)}(): HResult = {e.HResult} | Status = {e.Status}");
        }

        /// <summary>
        /// Called when the BA is about to unregister the bundle.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void UnregisterBegin(object sender, UnregisterBeginEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(UnregisterBegin)}(): HResult = {e.HResult} | " +
                $"RecommendedRegistrationType = {e.RecommendedRegistrationType} | RegistrationType = {e.RegistrationType}");
        }

        /// <summary>
        /// Called when the BA has finished unregistering the bundle.</summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Additional event arguments.</param>
        public virtual void UnregisterComplete(object sender, UnregisterCompleteEventArgs e)
        {
            OsDebugLog.Logger.Instance.Log(LogLevel.Node,
                $"{nameof(UnregisterComplete)}(): HResult = {e.HResult} | Status = {e.Status}");
        }

        #endregion

        /// <summary>
        /// Tests whether the machine-wide MSI execute mutex can be taken within
        /// MSI_EXECUTE_MUTEX_TIMEOUT. Returns true only when WaitOne reported acquisition; an
        /// exception from the wait is logged and yields false. The mutex is released and its
        /// wrapper disposed before returning, so the result reflects only that the mutex was free
        /// at that moment, not that this process still holds it.
        /// </summary>
        private bool WaitForMsiExecuteMutex()
        {
            bool wasAcquired = false;
            using (var msiExecuteMutex = _mutexWrapperProvider.GetMutexWrapper(initialOwner: false, name: MSI_EXECUTE_MUTEX_NAME))
            {
                try
                {
                    // Blocks the calling event thread for up to 60000 ms (one minute) while
                    // another MSI holds the mutex; the engine is not answered during that wait.
                    wasAcquired = msiExecuteMutex.WaitOne(timeout: MSI_EXECUTE_MUTEX_TIMEOUT).Value;
                }
                catch (Exception ex)
                {
                    OsDebugLog.Logger.Instance.Log(LogLevel.Error, "Failed to acquire mutex for MSIExecute: " + ex.Message);
                }
                // Runs whether or not the wait succeeded or threw, so it is reached even when the
                // mutex was never acquired.
                msiExecuteMutex.ReleaseMutex();
                return wasAcquired;
            }
        }
    }
}
