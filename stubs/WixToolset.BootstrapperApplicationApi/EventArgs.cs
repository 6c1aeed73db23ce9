// Stand-in for the event arguments of the WiX bootstrapper application API: the properties the bootstrapper application reads and writes.
using System;
using System.Collections.Generic;

namespace WixToolset.BootstrapperApplicationApi;

#region Shared bases
/// <summary>Arguments of every engine event: the result the application hands back (0 = go on).</summary>
public abstract class HResultEventArgs : EventArgs { public int HResult { get; set; } }

/// <summary>An event the application may cancel; the engine then stops the phase.</summary>
public abstract class CancellableHResultEventArgs : HResultEventArgs { public bool Cancel { get; set; } }

/// <summary>An event that reports how a step ended (0 = success, else an HRESULT).</summary>
public abstract class StatusEventArgs : HResultEventArgs { public int Status { get; set; } }

/// <summary>A completed step whose follow-up action the application may choose.</summary>
public abstract class ActionEventArgs<T> : StatusEventArgs
{
    /// <summary>
    /// Action can be set by anyone here, as in the library, where the application writes it to
    /// choose the follow-up step.
    /// </summary>
    public T Action { get; set; }
    /// <summary>
    /// Recommendation has a public setter in this stub. In the WiX library the engine supplies it
    /// through the constructor and the application can only read it.
    /// </summary>
    public T Recommendation { get; set; }
}

/// <summary>A message the application may answer.</summary>
public abstract class ResultEventArgs : HResultEventArgs
{
    public Result Result { get; set; }
    /// <summary>
    /// Recommendation is writable here, but in the WiX library it is read-only and filled in by the
    /// engine. Result is the property the application sets to answer the message.
    /// </summary>
    public Result Recommendation { get; set; }
    public int UIHint { get; set; }
}

/// <summary>Progress of a cache step.</summary>
public abstract class CacheProgressEventArgs : CancellableHResultEventArgs
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
    public long Progress { get; set; }
    public long Total { get; set; }
    public int OverallPercentage { get; set; }
}
#endregion

#region Core
/// <summary>Arguments of create: the engine and the command it was started with.</summary>
public class CreateEventArgs : EventArgs
{
    public CreateEventArgs(IEngine engine, IBootstrapperCommand command) { Engine = engine; Command = command; }
    public IEngine Engine { get; }
    public IBootstrapperCommand Command { get; }
}
public class StartupEventArgs : HResultEventArgs { }
public class ShutdownEventArgs : HResultEventArgs { public BOOTSTRAPPER_SHUTDOWN_ACTION Action { get; set; } }
public class ErrorEventArgs : ResultEventArgs
{
    public string PackageId { get; set; }
    public string ErrorType { get; set; }
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public IEnumerable<string> Data { get; set; } = new string[0];
}
#endregion

#region Detect
/// <summary>
/// Every event args class in this stub has a parameterless constructor and a public setter on every
/// property, so code or tests can build and fill any of them. The WiX library's classes take their
/// values through constructors and keep fields that describe the event, such as PackageId, behind
/// private setters. Only the answers the application may give, such as State or Cancel, stay
/// writable there. Cancel also starts false here, while the library sets its starting value from
/// the engine's cancel recommendation.
/// </summary>
public class DetectBeginEventArgs : CancellableHResultEventArgs
{
    public bool Cached { get; set; }
    public string RegistrationType { get; set; }
    public int PackageCount { get; set; }
}
public class DetectCompatibleMsiPackageEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string CompatiblePackageId { get; set; }
    public string CompatiblePackageVersion { get; set; }
}
public class DetectCompleteEventArgs : StatusEventArgs { public bool EligibleForCleanup { get; set; } }
public class DetectForwardCompatibleBundleEventArgs : CancellableHResultEventArgs
{
    public string BundleId { get; set; }
    public string BundleTag { get; set; }
    public RelationType RelationType { get; set; }
    public bool PerMachine { get; set; }
    public string Version { get; set; }
    public bool MissingFromCache { get; set; }
}
public class DetectMsiFeatureEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string FeatureId { get; set; }
    public FeatureState State { get; set; }
}
public class DetectPackageBeginEventArgs : CancellableHResultEventArgs { public string PackageId { get; set; } }
public class DetectPackageCompleteEventArgs : StatusEventArgs
{
    public string PackageId { get; set; }
    public PackageState State { get; set; }
    public bool Cached { get; set; }
}
public class DetectPatchTargetEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string ProductCode { get; set; }
    public PackageState State { get; set; }
}
public class DetectRelatedBundleEventArgs : CancellableHResultEventArgs
{
    public string ProductCode { get; set; }
    public string BundleTag { get; set; }
    public RelationType RelationType { get; set; }
    public bool PerMachine { get; set; }
    public string Version { get; set; }
    public bool MissingFromCache { get; set; }
}
public class DetectRelatedBundlePackageEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string ProductCode { get; set; }
    public RelationType RelationType { get; set; }
    public bool PerMachine { get; set; }
    public string Version { get; set; }
}
public class DetectRelatedMsiPackageEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string UpgradeCode { get; set; }
    public string ProductCode { get; set; }
    public bool PerMachine { get; set; }
    public string Version { get; set; }
    public string Operation { get; set; }
}
public class DetectUpdateEventArgs : CancellableHResultEventArgs
{
    public string UpdateLocation { get; set; }
    public long Size { get; set; }
    public string Hash { get; set; }
    public string HashAlgorithm { get; set; }
    public string Version { get; set; }
    public string Title { get; set; }
    public string Summary { get; set; }
    public string ContentType { get; set; }
    public string Content { get; set; }
    public bool StopProcessingUpdates { get; set; }
}
public class DetectUpdateBeginEventArgs : CancellableHResultEventArgs
{
    public string UpdateLocation { get; set; }
    public bool Skip { get; set; }
}
public class DetectUpdateCompleteEventArgs : StatusEventArgs { public bool IgnoreError { get; set; } }
#endregion

#region Plan
public class PlanBeginEventArgs : CancellableHResultEventArgs { public int PackageCount { get; set; } }
public class PlanCompatibleMsiPackageBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string CompatiblePackageId { get; set; }
    public string CompatiblePackageVersion { get; set; }
    public bool RecommendedRemove { get; set; }
    public bool RequestRemove { get; set; }
}
public class PlanCompatibleMsiPackageCompleteEventArgs : StatusEventArgs
{
    public string PackageId { get; set; }
    public string CompatiblePackageId { get; set; }
    public bool RequestedRemove { get; set; }
}
public class PlanForwardCompatibleBundleEventArgs : CancellableHResultEventArgs
{
    public string BundleCode { get; set; }
    public RelationType RelationType { get; set; }
    public string BundleTag { get; set; }
    public bool PerMachine { get; set; }
    public string Version { get; set; }
    public bool RecommendedIgnoreBundle { get; set; }
    public bool IgnoreBundle { get; set; }
}
public class PlanMsiFeatureEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string FeatureId { get; set; }
    public FeatureState RecommendedState { get; set; }
    public FeatureState State { get; set; }
}
public class PlanMsiPackageEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public bool ShouldExecute { get; set; }
    public ActionState Action { get; set; }
    public string RecommendedFileVersioning { get; set; }
    public string FileVersioning { get; set; }
    public string ActionMsiProperty { get; set; }
    public string UiLevel { get; set; }
    public bool DisableExternalUiHandler { get; set; }
}
public class PlanPackageBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public PackageState CurrentState { get; set; }
    public bool Cached { get; set; }
    public string InstallCondition { get; set; }
    public string RepairCondition { get; set; }
    public RequestState RecommendedState { get; set; }
    public RequestState State { get; set; }
    public BOOTSTRAPPER_CACHE_TYPE RecommendedCacheType { get; set; }
    public BOOTSTRAPPER_CACHE_TYPE CacheType { get; set; }
}
public class PlanPackageCompleteEventArgs : StatusEventArgs
{
    public string PackageId { get; set; }
    public RequestState Requested { get; set; }
}
public class PlanPatchTargetEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string ProductCode { get; set; }
    public RequestState RecommendedState { get; set; }
    public RequestState State { get; set; }
}
public class PlanRelatedBundleEventArgs : CancellableHResultEventArgs
{
    public string BundleCode { get; set; }
    public RequestState RecommendedState { get; set; }
    public RequestState State { get; set; }
}
public class PlanRelatedBundleTypeEventArgs : CancellableHResultEventArgs
{
    public string BundleCode { get; set; }
    public RelationType RecommendedType { get; set; }
    public RelationType Type { get; set; }
}
public class PlanRestoreRelatedBundleEventArgs : CancellableHResultEventArgs
{
    public string BundleCode { get; set; }
    public RequestState RecommendedState { get; set; }
    public RequestState State { get; set; }
}
public class PlanRollbackBoundaryEventArgs : CancellableHResultEventArgs
{
    public string RollbackBoundaryId { get; set; }
    public bool RecommendedTransaction { get; set; }
    public bool Transaction { get; set; }
}
public class PlannedCompatiblePackageEventArgs : HResultEventArgs
{
    public string PackageId { get; set; }
    public string CompatiblePackageId { get; set; }
    public bool Remove { get; set; }
}
public class PlannedPackageEventArgs : HResultEventArgs
{
    public string PackageId { get; set; }
    public ActionState Execute { get; set; }
    public ActionState Rollback { get; set; }
    public bool Cache { get; set; }
    public bool Uncache { get; set; }
}
public class PlanCompleteEventArgs : StatusEventArgs { }
#endregion

#region Cache
public class CacheBeginEventArgs : CancellableHResultEventArgs { }
public class CacheAcquireBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
    public string PayloadContainerId { get; set; }
    public string Source { get; set; }
    public string DownloadUrl { get; set; }
    public Result Recommendation { get; set; }
    public Result Action { get; set; }
}
public class CacheAcquireResolvingEventArgs : CancellableHResultEventArgs
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
    public string PayloadContainerId { get; set; }
    public string[] SearchPaths { get; set; } = new string[0];
    public bool FoundLocal { get; set; }
    public int RecommendedSearchPath { get; set; }
    public int ChosenSearchPath { get; set; }
    public string DownloadUrl { get; set; }
    public Result Recommendation { get; set; }
    public Result Action { get; set; }
}
public class CacheAcquireProgressEventArgs : CacheProgressEventArgs { }
public class CacheAcquireCompleteEventArgs : ActionEventArgs<Result>
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CacheVerifyBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CacheVerifyProgressEventArgs : CacheProgressEventArgs { public string Step { get; set; } }
public class CacheVerifyCompleteEventArgs : ActionEventArgs<Result>
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CachePackageBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public int CachePayloads { get; set; }
    public long PackageCacheSize { get; set; }
    public bool Vital { get; set; }
}
public class CachePackageCompleteEventArgs : ActionEventArgs<Result> { public string PackageId { get; set; } }
public class CachePackageNonVitalValidationFailureEventArgs : ActionEventArgs<Result> { public string PackageId { get; set; } }
public class CacheContainerOrPayloadVerifyBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CacheContainerOrPayloadVerifyProgressEventArgs : CacheProgressEventArgs { }
public class CacheContainerOrPayloadVerifyCompleteEventArgs : StatusEventArgs
{
    public string PackageOrContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CachePayloadExtractBeginEventArgs : CancellableHResultEventArgs
{
    public string ContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CachePayloadExtractProgressEventArgs : CacheProgressEventArgs { }
public class CachePayloadExtractCompleteEventArgs : StatusEventArgs
{
    public string ContainerId { get; set; }
    public string PayloadId { get; set; }
}
public class CacheCompleteEventArgs : StatusEventArgs { }
#endregion

#region Apply
public class ApplyBeginEventArgs : CancellableHResultEventArgs { public int PhaseCount { get; set; } }
public class ApplyCompleteEventArgs : ActionEventArgs<BOOTSTRAPPER_APPLYCOMPLETE_ACTION> { public ApplyRestart Restart { get; set; } }
public class ApplyDowngradeEventArgs : StatusEventArgs { public int Recommendation { get; set; } }
public class ElevateBeginEventArgs : CancellableHResultEventArgs { }
public class ElevateCompleteEventArgs : StatusEventArgs { }
public class RegisterBeginEventArgs : CancellableHResultEventArgs
{
    public string RecommendedRegistrationType { get; set; }
    public string RegistrationType { get; set; }
}
public class RegisterCompleteEventArgs : StatusEventArgs { }
public class UnregisterBeginEventArgs : HResultEventArgs
{
    public string RecommendedRegistrationType { get; set; }
    public string RegistrationType { get; set; }
}
public class UnregisterCompleteEventArgs : StatusEventArgs { }
public class ProgressEventArgs : CancellableHResultEventArgs
{
    public int ProgressPercentage { get; set; }
    public int OverallPercentage { get; set; }
}
public class ExecuteBeginEventArgs : CancellableHResultEventArgs { public int PackageCount { get; set; } }
public class ExecutePackageBeginEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public bool ShouldExecute { get; set; }
    public ActionState Action { get; set; }
    public string UiLevel { get; set; }
    public bool DisableExternalUiHandler { get; set; }
}
public class ExecutePatchTargetEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public string TargetProductCode { get; set; }
}
public class ExecuteMsiMessageEventArgs : ResultEventArgs
{
    public string PackageId { get; set; }
    public string MessageType { get; set; }
    public string Message { get; set; }
    public IEnumerable<string> Data { get; set; } = new string[0];
}
public class ExecuteFilesInUseEventArgs : ResultEventArgs
{
    public string PackageId { get; set; }
    public IList<string> Files { get; set; } = new string[0];
    public string Source { get; set; }
}
public class ExecuteProgressEventArgs : CancellableHResultEventArgs
{
    public string PackageId { get; set; }
    public int ProgressPercentage { get; set; }
    public int OverallPercentage { get; set; }
}
public class ExecuteProcessCancelEventArgs : HResultEventArgs
{
    public string PackageId { get; set; }
    public int ProcessId { get; set; }
    public Result Recommendation { get; set; }
    public Result Action { get; set; }
}
public class ExecutePackageCompleteEventArgs : ActionEventArgs<Result>
{
    public string PackageId { get; set; }
    public ApplyRestart Restart { get; set; }
}
public class ExecuteCompleteEventArgs : StatusEventArgs { }
public class LaunchApprovedExeBeginEventArgs : CancellableHResultEventArgs { }
public class LaunchApprovedExeCompleteEventArgs : StatusEventArgs { public int ProcessId { get; set; } }
public class BeginMsiTransactionBeginEventArgs : CancellableHResultEventArgs { public string TransactionId { get; set; } }
public class BeginMsiTransactionCompleteEventArgs : StatusEventArgs { public string TransactionId { get; set; } }
public class CommitMsiTransactionBeginEventArgs : CancellableHResultEventArgs { public string TransactionId { get; set; } }
public class CommitMsiTransactionCompleteEventArgs : ActionEventArgs<Result>
{
    public string TransactionId { get; set; }
    public ApplyRestart Restart { get; set; }
}
public class RollbackMsiTransactionBeginEventArgs : HResultEventArgs { public string TransactionId { get; set; } }
public class RollbackMsiTransactionCompleteEventArgs : ActionEventArgs<Result>
{
    public string TransactionId { get; set; }
    public ApplyRestart Restart { get; set; }
}
public class PauseAutomaticUpdatesBeginEventArgs : HResultEventArgs { }
public class PauseAutomaticUpdatesCompleteEventArgs : StatusEventArgs { }
public class SystemRestorePointBeginEventArgs : HResultEventArgs { }
public class SystemRestorePointCompleteEventArgs : StatusEventArgs { }
#endregion
