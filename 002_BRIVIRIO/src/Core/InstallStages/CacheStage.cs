using BRIVIRIO.Core.Context;
using BRIVIRIO.MVVM.Model.Data;

using CommonUtils.OsDebugLog;
using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.Core.InstallStages
{
    // NOTE: Counterpart of BootstrapperApplication.Cache
    public class CacheStage : InstallStage
    {
        /// <summary>
        /// Each handler is virtual, so a derived stage can replace the default, which only logs the
        /// event. CacheComplete is the only handler here that changes installer state.
        /// </summary>
        public CacheStage(InstallStageContext installStageContext) : base(installStageContext)
        {
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheAcquireBegin)}(): Action = {e.Action} | "
                + $"Cancel = {e.Cancel} | "
                + $"DownloadUrl = {e.DownloadUrl} | "
                + $"HResult = {e.HResult} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadContainerId = {e.PayloadContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Recommendation = {e.Recommendation} | "
                + $"Source = {e.Source}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheAcquireComplete)}(): Action = {e.Action} | "
                + $"HResult = {e.HResult} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Recommendation = {e.Recommendation} | "
                + $"Status = {e.Status}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheAcquireProgress)}(): Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"OverallPercentage = {e.OverallPercentage} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Progress = {e.Progress} | "
                + $"Total = {e.Total}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheAcquireResolving(object sender, CacheAcquireResolvingEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheAcquireResolving)}(): Action = {e.Action} | "
                + $"Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"ChosenSearchPath = {e.ChosenSearchPath} | "
                + $"DownloadUrl = {e.DownloadUrl}, FoundLocal = {e.FoundLocal} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadContainerId = {e.PayloadContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Recommendation = {e.Recommendation} | "
                + $"RecommendedSearchPath = {e.RecommendedSearchPath} | "
                + $"SearchPaths = {e.SearchPaths}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheBegin(object sender, CacheBeginEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info, $"{nameof(CacheBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult}" );
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
            // The status is logged before it is checked, so the log records every completion,
            // including the one that ends the setup.
            Logger.Instance.Log(LogLevel.Info, $"{nameof(CacheComplete)}(): HResult = {e.HResult} | Status = {e.Status}");

            // NOTE: Overall caching completion, if failed it means that a vital package download has failed (downloadin punctual entries is ignored)
            if (e.Status != 0)
            {
                // An earlier non-success return code is kept, so the first recorded failure wins.
                // Only a Success code is turned into the generic BAError, which means a more
                // specific error set before caching still reaches the caller.
                if (_installerModel.ReturnCode == ReturnCodes.BAReturnCode.Success)
                {
                    // Caching failed with nothing else reported yet, so the setup has to end with
                    // a non-zero code rather than look successful.
                    _installerModel.ReturnCode = ReturnCodes.BAReturnCode.BAError;
                }

                // Caching failed, so the setup skips the remaining stages and goes straight to
                // finalization. This is set whether or not a UI is shown.
                _installerModel.State = InstallerState.Finalize;

                // With no UI there is no user to dismiss a final page, so the installer has to be
                // closed from here. With any other display mode, the UI stays open to present the
                // finalize state.
                if (_installerModel.Display == Display.None)
                {
                    // This call runs inside a synchronous engine callback, so it must not block
                    // waiting on the UI thread.
                    _baInteractionService.CloseInstaller();
                }
            }
        }
        
        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheContainerOrPayloadVerifyBegin(object sender, CacheContainerOrPayloadVerifyBeginEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheContainerOrPayloadVerifyBegin)}(): Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId}");
        }
        
        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheContainerOrPayloadVerifyComplete(object sender, CacheContainerOrPayloadVerifyCompleteEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheContainerOrPayloadVerifyComplete)}(): HResult = {e.HResult} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Status = {e.Status}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheContainerOrPayloadVerifyProgress(object sender, CacheContainerOrPayloadVerifyProgressEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheContainerOrPayloadVerifyProgress)}(): Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"OverallPercentage = {e.OverallPercentage} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Progress = {e.Progress} | "
                + $"Total = {e.Total}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CachePackageBegin(object sender, CachePackageBeginEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CachePackageBegin)}(): CachePayloads = {e.CachePayloads} | "
                + $"Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"PackageCacheSize = {e.PackageCacheSize} | "
                + $"PackageId = {e.PackageId} | "
                + $"Vital = {e.Vital}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CachePackageComplete(object sender, CachePackageCompleteEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CachePackageComplete)}(): Action = {e.Action} | "
                + $"HResult = {e.HResult} | "
                + $"PackageId = {e.PackageId} | "
                + $"Recommendation = {e.Recommendation} | "
                + $"Status = {e.Status}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking 
        public virtual void CachePackageNonVitalValidationFailure(object sender, CachePackageNonVitalValidationFailureEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CachePackageNonVitalValidationFailure)}(): Action = {e.Action} | "
                + $"HResult = {e.HResult} | "
                + $"PackageId = {e.PackageId} | "
                + $"Recommendation = {e.Recommendation} | "
                + $"Status = {e.Status}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CachePayloadExtractBegin(object sender, CachePayloadExtractBeginEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CachePayloadExtractBegin)}(): Cancel = {e.Cancel} | "
                + $"ContainerId = {e.ContainerId} | "
                + $"HResult = {e.HResult} | "
                + $"PayloadId = {e.PayloadId}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CachePayloadExtractComplete(object sender, CachePayloadExtractCompleteEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CachePayloadExtractComplete)}(): ContainerId = {e.ContainerId} | HResult = {e.HResult} | PayloadId = {e.PayloadId} | Status = {e.Status}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CachePayloadExtractProgress(object sender, CachePayloadExtractProgressEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CachePayloadExtractProgress)}(): Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + " "
                + $"OverallPercentage = {e.OverallPercentage} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Progress = {e.Progress} | "
                + $"Total = {e.Total}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheVerifyBegin(object sender, CacheVerifyBeginEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheVerifyBegin)}(): Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking
        public virtual void CacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheVerifyComplete)}(): Action = {e.Action} | "
                + $"HResult = {e.HResult} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Recommendation = {e.Recommendation} | "
                + $"Status = {e.Status}");
        }

        // NOTE: Synchronous event handling, make sure the code is not blocking 
        public virtual void CacheVerifyProgress(object sender, CacheVerifyProgressEventArgs e)
        {
            // NOTE: Log only (passive)/
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(CacheVerifyProgress)}(): Cancel = {e.Cancel} | "
                + $"HResult = {e.HResult} | "
                + $"OverallPercentage = {e.OverallPercentage} | "
                + $"PackageOrContainerId = {e.PackageOrContainerId} | "
                + $"PayloadId = {e.PayloadId} | "
                + $"Progress = {e.Progress} | "
                + $"Step = {e.Step} | "
                + $"Total = {e.Total}");
        }
    }
}
