// Stand-in for the WiX bootstrapper application base class: create/startup/shutdown, Run, and one event per engine callback.
using System;

namespace WixToolset.BootstrapperApplicationApi;

/// <summary>
/// Base of a bootstrapper application. The engine creates it (<see cref="OnCreate"/> sets
/// <see cref="engine"/>), starts it, calls <see cref="Run"/> and, once Run returns, shuts it down.
/// Each engine callback is an event raised by its On&lt;Event&gt; method.
/// </summary>
public abstract class BootstrapperApplication
{
    /// <summary>The engine that hosts this application; set by <see cref="OnCreate"/>.</summary>
    protected IEngine engine;

    protected BootstrapperApplication() { }

    /// <summary>Runs the application; returns once it has asked the engine to quit.</summary>
    protected internal abstract void Run();

    protected internal virtual void OnCreate(CreateEventArgs args) => engine = args.Engine;

    public event EventHandler<StartupEventArgs> Startup;
    protected internal virtual void OnStartup(StartupEventArgs args) => Startup?.Invoke(this, args);

    public event EventHandler<ShutdownEventArgs> Shutdown;
    protected internal virtual void OnShutdown(ShutdownEventArgs args) => Shutdown?.Invoke(this, args);

    public event EventHandler<ErrorEventArgs> Error;
    protected internal virtual void OnError(ErrorEventArgs args) => Error?.Invoke(this, args);

    public event EventHandler<DetectBeginEventArgs> DetectBegin;
    protected internal virtual void OnDetectBegin(DetectBeginEventArgs args) => DetectBegin?.Invoke(this, args);

    public event EventHandler<DetectForwardCompatibleBundleEventArgs> DetectForwardCompatibleBundle;
    protected internal virtual void OnDetectForwardCompatibleBundle(DetectForwardCompatibleBundleEventArgs args) => DetectForwardCompatibleBundle?.Invoke(this, args);

    public event EventHandler<DetectUpdateBeginEventArgs> DetectUpdateBegin;
    protected internal virtual void OnDetectUpdateBegin(DetectUpdateBeginEventArgs args) => DetectUpdateBegin?.Invoke(this, args);

    public event EventHandler<DetectUpdateEventArgs> DetectUpdate;
    protected internal virtual void OnDetectUpdate(DetectUpdateEventArgs args) => DetectUpdate?.Invoke(this, args);

    public event EventHandler<DetectUpdateCompleteEventArgs> DetectUpdateComplete;
    protected internal virtual void OnDetectUpdateComplete(DetectUpdateCompleteEventArgs args) => DetectUpdateComplete?.Invoke(this, args);

    public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
    protected internal virtual void OnDetectRelatedBundle(DetectRelatedBundleEventArgs args) => DetectRelatedBundle?.Invoke(this, args);

    public event EventHandler<DetectPackageBeginEventArgs> DetectPackageBegin;
    protected internal virtual void OnDetectPackageBegin(DetectPackageBeginEventArgs args) => DetectPackageBegin?.Invoke(this, args);

    public event EventHandler<DetectCompatibleMsiPackageEventArgs> DetectCompatibleMsiPackage;
    protected internal virtual void OnDetectCompatibleMsiPackage(DetectCompatibleMsiPackageEventArgs args) => DetectCompatibleMsiPackage?.Invoke(this, args);

    public event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;
    protected internal virtual void OnDetectRelatedMsiPackage(DetectRelatedMsiPackageEventArgs args) => DetectRelatedMsiPackage?.Invoke(this, args);

    public event EventHandler<DetectPatchTargetEventArgs> DetectPatchTarget;
    protected internal virtual void OnDetectPatchTarget(DetectPatchTargetEventArgs args) => DetectPatchTarget?.Invoke(this, args);

    public event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
    protected internal virtual void OnDetectMsiFeature(DetectMsiFeatureEventArgs args) => DetectMsiFeature?.Invoke(this, args);

    public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
    protected internal virtual void OnDetectPackageComplete(DetectPackageCompleteEventArgs args) => DetectPackageComplete?.Invoke(this, args);

    public event EventHandler<DetectRelatedBundlePackageEventArgs> DetectRelatedBundlePackage;
    protected internal virtual void OnDetectRelatedBundlePackage(DetectRelatedBundlePackageEventArgs args) => DetectRelatedBundlePackage?.Invoke(this, args);

    public event EventHandler<DetectCompleteEventArgs> DetectComplete;
    protected internal virtual void OnDetectComplete(DetectCompleteEventArgs args) => DetectComplete?.Invoke(this, args);

    public event EventHandler<PlanBeginEventArgs> PlanBegin;
    protected internal virtual void OnPlanBegin(PlanBeginEventArgs args) => PlanBegin?.Invoke(this, args);

    public event EventHandler<PlanRelatedBundleEventArgs> PlanRelatedBundle;
    protected internal virtual void OnPlanRelatedBundle(PlanRelatedBundleEventArgs args) => PlanRelatedBundle?.Invoke(this, args);

    public event EventHandler<PlanRelatedBundleTypeEventArgs> PlanRelatedBundleType;
    protected internal virtual void OnPlanRelatedBundleType(PlanRelatedBundleTypeEventArgs args) => PlanRelatedBundleType?.Invoke(this, args);

    public event EventHandler<PlanRollbackBoundaryEventArgs> PlanRollbackBoundary;
    protected internal virtual void OnPlanRollbackBoundary(PlanRollbackBoundaryEventArgs args) => PlanRollbackBoundary?.Invoke(this, args);

    public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
    protected internal virtual void OnPlanPackageBegin(PlanPackageBeginEventArgs args) => PlanPackageBegin?.Invoke(this, args);

    public event EventHandler<PlanCompatibleMsiPackageBeginEventArgs> PlanCompatibleMsiPackageBegin;
    protected internal virtual void OnPlanCompatibleMsiPackageBegin(PlanCompatibleMsiPackageBeginEventArgs args) => PlanCompatibleMsiPackageBegin?.Invoke(this, args);

    public event EventHandler<PlanCompatibleMsiPackageCompleteEventArgs> PlanCompatibleMsiPackageComplete;
    protected internal virtual void OnPlanCompatibleMsiPackageComplete(PlanCompatibleMsiPackageCompleteEventArgs args) => PlanCompatibleMsiPackageComplete?.Invoke(this, args);

    public event EventHandler<PlanPatchTargetEventArgs> PlanPatchTarget;
    protected internal virtual void OnPlanPatchTarget(PlanPatchTargetEventArgs args) => PlanPatchTarget?.Invoke(this, args);

    public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
    protected internal virtual void OnPlanMsiFeature(PlanMsiFeatureEventArgs args) => PlanMsiFeature?.Invoke(this, args);

    public event EventHandler<PlanMsiPackageEventArgs> PlanMsiPackage;
    protected internal virtual void OnPlanMsiPackage(PlanMsiPackageEventArgs args) => PlanMsiPackage?.Invoke(this, args);

    public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
    protected internal virtual void OnPlanPackageComplete(PlanPackageCompleteEventArgs args) => PlanPackageComplete?.Invoke(this, args);

    public event EventHandler<PlannedCompatiblePackageEventArgs> PlannedCompatiblePackage;
    protected internal virtual void OnPlannedCompatiblePackage(PlannedCompatiblePackageEventArgs args) => PlannedCompatiblePackage?.Invoke(this, args);

    public event EventHandler<PlannedPackageEventArgs> PlannedPackage;
    protected internal virtual void OnPlannedPackage(PlannedPackageEventArgs args) => PlannedPackage?.Invoke(this, args);

    public event EventHandler<PlanForwardCompatibleBundleEventArgs> PlanForwardCompatibleBundle;
    protected internal virtual void OnPlanForwardCompatibleBundle(PlanForwardCompatibleBundleEventArgs args) => PlanForwardCompatibleBundle?.Invoke(this, args);

    public event EventHandler<PlanRestoreRelatedBundleEventArgs> PlanRestoreRelatedBundle;
    protected internal virtual void OnPlanRestoreRelatedBundle(PlanRestoreRelatedBundleEventArgs args) => PlanRestoreRelatedBundle?.Invoke(this, args);

    public event EventHandler<PlanCompleteEventArgs> PlanComplete;
    protected internal virtual void OnPlanComplete(PlanCompleteEventArgs args) => PlanComplete?.Invoke(this, args);

    public event EventHandler<CacheBeginEventArgs> CacheBegin;
    protected internal virtual void OnCacheBegin(CacheBeginEventArgs args) => CacheBegin?.Invoke(this, args);

    public event EventHandler<CachePackageBeginEventArgs> CachePackageBegin;
    protected internal virtual void OnCachePackageBegin(CachePackageBeginEventArgs args) => CachePackageBegin?.Invoke(this, args);

    public event EventHandler<CacheAcquireBeginEventArgs> CacheAcquireBegin;
    protected internal virtual void OnCacheAcquireBegin(CacheAcquireBeginEventArgs args) => CacheAcquireBegin?.Invoke(this, args);

    public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
    protected internal virtual void OnCacheAcquireProgress(CacheAcquireProgressEventArgs args) => CacheAcquireProgress?.Invoke(this, args);

    public event EventHandler<CacheAcquireResolvingEventArgs> CacheAcquireResolving;
    protected internal virtual void OnCacheAcquireResolving(CacheAcquireResolvingEventArgs args) => CacheAcquireResolving?.Invoke(this, args);

    public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
    protected internal virtual void OnCacheAcquireComplete(CacheAcquireCompleteEventArgs args) => CacheAcquireComplete?.Invoke(this, args);

    public event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;
    protected internal virtual void OnCacheVerifyBegin(CacheVerifyBeginEventArgs args) => CacheVerifyBegin?.Invoke(this, args);

    public event EventHandler<CacheVerifyProgressEventArgs> CacheVerifyProgress;
    protected internal virtual void OnCacheVerifyProgress(CacheVerifyProgressEventArgs args) => CacheVerifyProgress?.Invoke(this, args);

    public event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
    protected internal virtual void OnCacheVerifyComplete(CacheVerifyCompleteEventArgs args) => CacheVerifyComplete?.Invoke(this, args);

    public event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
    protected internal virtual void OnCachePackageComplete(CachePackageCompleteEventArgs args) => CachePackageComplete?.Invoke(this, args);

    public event EventHandler<CacheContainerOrPayloadVerifyBeginEventArgs> CacheContainerOrPayloadVerifyBegin;
    protected internal virtual void OnCacheContainerOrPayloadVerifyBegin(CacheContainerOrPayloadVerifyBeginEventArgs args) => CacheContainerOrPayloadVerifyBegin?.Invoke(this, args);

    public event EventHandler<CacheContainerOrPayloadVerifyProgressEventArgs> CacheContainerOrPayloadVerifyProgress;
    protected internal virtual void OnCacheContainerOrPayloadVerifyProgress(CacheContainerOrPayloadVerifyProgressEventArgs args) => CacheContainerOrPayloadVerifyProgress?.Invoke(this, args);

    public event EventHandler<CacheContainerOrPayloadVerifyCompleteEventArgs> CacheContainerOrPayloadVerifyComplete;
    protected internal virtual void OnCacheContainerOrPayloadVerifyComplete(CacheContainerOrPayloadVerifyCompleteEventArgs args) => CacheContainerOrPayloadVerifyComplete?.Invoke(this, args);

    public event EventHandler<CachePayloadExtractBeginEventArgs> CachePayloadExtractBegin;
    protected internal virtual void OnCachePayloadExtractBegin(CachePayloadExtractBeginEventArgs args) => CachePayloadExtractBegin?.Invoke(this, args);

    public event EventHandler<CachePayloadExtractProgressEventArgs> CachePayloadExtractProgress;
    protected internal virtual void OnCachePayloadExtractProgress(CachePayloadExtractProgressEventArgs args) => CachePayloadExtractProgress?.Invoke(this, args);

    public event EventHandler<CachePayloadExtractCompleteEventArgs> CachePayloadExtractComplete;
    protected internal virtual void OnCachePayloadExtractComplete(CachePayloadExtractCompleteEventArgs args) => CachePayloadExtractComplete?.Invoke(this, args);

    public event EventHandler<CachePackageNonVitalValidationFailureEventArgs> CachePackageNonVitalValidationFailure;
    protected internal virtual void OnCachePackageNonVitalValidationFailure(CachePackageNonVitalValidationFailureEventArgs args) => CachePackageNonVitalValidationFailure?.Invoke(this, args);

    public event EventHandler<CacheCompleteEventArgs> CacheComplete;
    protected internal virtual void OnCacheComplete(CacheCompleteEventArgs args) => CacheComplete?.Invoke(this, args);

    public event EventHandler<RegisterBeginEventArgs> RegisterBegin;
    protected internal virtual void OnRegisterBegin(RegisterBeginEventArgs args) => RegisterBegin?.Invoke(this, args);

    public event EventHandler<RegisterCompleteEventArgs> RegisterComplete;
    protected internal virtual void OnRegisterComplete(RegisterCompleteEventArgs args) => RegisterComplete?.Invoke(this, args);

    public event EventHandler<UnregisterBeginEventArgs> UnregisterBegin;
    protected internal virtual void OnUnregisterBegin(UnregisterBeginEventArgs args) => UnregisterBegin?.Invoke(this, args);

    public event EventHandler<UnregisterCompleteEventArgs> UnregisterComplete;
    protected internal virtual void OnUnregisterComplete(UnregisterCompleteEventArgs args) => UnregisterComplete?.Invoke(this, args);

    public event EventHandler<ElevateBeginEventArgs> ElevateBegin;
    protected internal virtual void OnElevateBegin(ElevateBeginEventArgs args) => ElevateBegin?.Invoke(this, args);

    public event EventHandler<ElevateCompleteEventArgs> ElevateComplete;
    protected internal virtual void OnElevateComplete(ElevateCompleteEventArgs args) => ElevateComplete?.Invoke(this, args);

    public event EventHandler<ProgressEventArgs> Progress;
    protected internal virtual void OnProgress(ProgressEventArgs args) => Progress?.Invoke(this, args);

    public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
    protected internal virtual void OnApplyBegin(ApplyBeginEventArgs args) => ApplyBegin?.Invoke(this, args);

    public event EventHandler<ExecuteBeginEventArgs> ExecuteBegin;
    protected internal virtual void OnExecuteBegin(ExecuteBeginEventArgs args) => ExecuteBegin?.Invoke(this, args);

    public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
    protected internal virtual void OnExecutePackageBegin(ExecutePackageBeginEventArgs args) => ExecutePackageBegin?.Invoke(this, args);

    public event EventHandler<ExecutePatchTargetEventArgs> ExecutePatchTarget;
    protected internal virtual void OnExecutePatchTarget(ExecutePatchTargetEventArgs args) => ExecutePatchTarget?.Invoke(this, args);

    public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
    protected internal virtual void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs args) => ExecuteMsiMessage?.Invoke(this, args);

    public event EventHandler<ExecuteFilesInUseEventArgs> ExecuteFilesInUse;
    protected internal virtual void OnExecuteFilesInUse(ExecuteFilesInUseEventArgs args) => ExecuteFilesInUse?.Invoke(this, args);

    public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
    protected internal virtual void OnExecuteProgress(ExecuteProgressEventArgs args) => ExecuteProgress?.Invoke(this, args);

    public event EventHandler<LaunchApprovedExeBeginEventArgs> LaunchApprovedExeBegin;
    protected internal virtual void OnLaunchApprovedExeBegin(LaunchApprovedExeBeginEventArgs args) => LaunchApprovedExeBegin?.Invoke(this, args);

    public event EventHandler<LaunchApprovedExeCompleteEventArgs> LaunchApprovedExeComplete;
    protected internal virtual void OnLaunchApprovedExeComplete(LaunchApprovedExeCompleteEventArgs args) => LaunchApprovedExeComplete?.Invoke(this, args);

    public event EventHandler<BeginMsiTransactionBeginEventArgs> BeginMsiTransactionBegin;
    protected internal virtual void OnBeginMsiTransactionBegin(BeginMsiTransactionBeginEventArgs args) => BeginMsiTransactionBegin?.Invoke(this, args);

    public event EventHandler<BeginMsiTransactionCompleteEventArgs> BeginMsiTransactionComplete;
    protected internal virtual void OnBeginMsiTransactionComplete(BeginMsiTransactionCompleteEventArgs args) => BeginMsiTransactionComplete?.Invoke(this, args);

    public event EventHandler<CommitMsiTransactionBeginEventArgs> CommitMsiTransactionBegin;
    protected internal virtual void OnCommitMsiTransactionBegin(CommitMsiTransactionBeginEventArgs args) => CommitMsiTransactionBegin?.Invoke(this, args);

    public event EventHandler<CommitMsiTransactionCompleteEventArgs> CommitMsiTransactionComplete;
    protected internal virtual void OnCommitMsiTransactionComplete(CommitMsiTransactionCompleteEventArgs args) => CommitMsiTransactionComplete?.Invoke(this, args);

    public event EventHandler<RollbackMsiTransactionBeginEventArgs> RollbackMsiTransactionBegin;
    protected internal virtual void OnRollbackMsiTransactionBegin(RollbackMsiTransactionBeginEventArgs args) => RollbackMsiTransactionBegin?.Invoke(this, args);

    public event EventHandler<RollbackMsiTransactionCompleteEventArgs> RollbackMsiTransactionComplete;
    protected internal virtual void OnRollbackMsiTransactionComplete(RollbackMsiTransactionCompleteEventArgs args) => RollbackMsiTransactionComplete?.Invoke(this, args);

    public event EventHandler<PauseAutomaticUpdatesBeginEventArgs> PauseAutomaticUpdatesBegin;
    protected internal virtual void OnPauseAutomaticUpdatesBegin(PauseAutomaticUpdatesBeginEventArgs args) => PauseAutomaticUpdatesBegin?.Invoke(this, args);

    public event EventHandler<PauseAutomaticUpdatesCompleteEventArgs> PauseAutomaticUpdatesComplete;
    protected internal virtual void OnPauseAutomaticUpdatesComplete(PauseAutomaticUpdatesCompleteEventArgs args) => PauseAutomaticUpdatesComplete?.Invoke(this, args);

    public event EventHandler<SystemRestorePointBeginEventArgs> SystemRestorePointBegin;
    protected internal virtual void OnSystemRestorePointBegin(SystemRestorePointBeginEventArgs args) => SystemRestorePointBegin?.Invoke(this, args);

    public event EventHandler<SystemRestorePointCompleteEventArgs> SystemRestorePointComplete;
    protected internal virtual void OnSystemRestorePointComplete(SystemRestorePointCompleteEventArgs args) => SystemRestorePointComplete?.Invoke(this, args);

    public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
    protected internal virtual void OnExecutePackageComplete(ExecutePackageCompleteEventArgs args) => ExecutePackageComplete?.Invoke(this, args);

    public event EventHandler<ExecuteProcessCancelEventArgs> ExecuteProcessCancel;
    protected internal virtual void OnExecuteProcessCancel(ExecuteProcessCancelEventArgs args) => ExecuteProcessCancel?.Invoke(this, args);

    public event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;
    protected internal virtual void OnExecuteComplete(ExecuteCompleteEventArgs args) => ExecuteComplete?.Invoke(this, args);

    public event EventHandler<ApplyDowngradeEventArgs> ApplyDowngrade;
    protected internal virtual void OnApplyDowngrade(ApplyDowngradeEventArgs args) => ApplyDowngrade?.Invoke(this, args);

    public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
    protected internal virtual void OnApplyComplete(ApplyCompleteEventArgs args) => ApplyComplete?.Invoke(this, args);
}
