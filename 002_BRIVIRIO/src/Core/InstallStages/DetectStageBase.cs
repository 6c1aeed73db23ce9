/*
 * Handles the Burn detect-phase callbacks, logging each event's arguments and turning what is
 * detected into state on the shared installer model and into Burn variables. DetectBegin settles
 * the display mode and runs the launch checks, cancelling detection with a specific return code
 * when the first check fails. The per-package callbacks copy Burn's package and MSI feature states
 * onto the model. For INF and MSIX packages the class runs its own installed check and publishes
 * the result through SetCustomPackageInstalled. DetectRelatedBundle can block a downgrade or
 * switch to a silent secondary run, and DetectComplete then either plans at once, shows the
 * window, or finalizes with an error. The model's ReturnCode is shared by all handlers, and any
 * non-success value makes DetectComplete take the failure path.
 */
using CommonUtils.OsDebugLog;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Data;
using System;
using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.Core.InstallStages
{
    public abstract class DetectStageBase : InstallStage
    {
        #region Constructors

        /// <inheritdoc/>
        public DetectStageBase(InstallStageContext installStageContext) : base(installStageContext)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the ID of .NET Framework prerequisite.
        /// </summary>
        protected virtual string NetFrameworkPrerequisitePackageId => "NetFx48Redist";

        #endregion

        #region Methods

        /// <summary>
        /// Evaluates the blocked extensions.
        /// </summary>
        /// <returns>The bootstrapper application return code.</returns>
        protected abstract BAReturnCode EvaluateBlockedExtensions();

        /// <inheritdoc/>
        public virtual void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectBegin)}(): Cached = {e.Cached} | Cancel = {e.Cancel} | " +
                                $"HResult = {e.HResult} | PackageCount = {e.PackageCount} | " +
                                $"RegistrationType = {e.RegistrationType}");

            // The UI level Burn reports is the starting point; the branches below only refine it.
            _installerModel.Display = _burnVariableProvider.WixBundleUILevel;

            // An embedded run is recorded through IsEmbedded and then treated as fully silent
            // (None) everywhere else in this class.
            if (_installerModel.Display == Display.Embedded)
            {
                _installerModel.IsEmbedded = true;
                _installerModel.Display = Display.None;
            }
            else if (_installerModel.Display != Display.None)
            {
                // A resumed run drops to Passive unless the reboot was forced by the .NET
                // Framework prerequisite package. For example, a reboot forced by "NetFx48Redist"
                // keeps the full UI, while a reboot forced by any other package goes Passive.
                if (_bootstrapperCommand.Resume == ResumeType.Interrupted
                    || _bootstrapperCommand.Resume == ResumeType.Suspend
                    || (_bootstrapperCommand.Resume == ResumeType.Reboot
                        && _burnVariableProvider.WixBundleForcedRestartPackage != NetFrameworkPrerequisitePackageId))
                {
                    _installerModel.Display = Display.Passive;
                }
            }

            // A non-success code set before detection started is kept, and detection is cancelled
            // in the else branch.
            if (_installerModel.ReturnCode == BAReturnCode.Success)
            {
                // Launch checks run only for a direct, non-help launch. A Help launch with no
                // relation skips them without logging anything.
                if (_installerModel.LaunchAction != LaunchAction.Help && _bootstrapperCommand.Relation == RelationType.None)
                {
                    var returnCode = EvaluateLaunchConditions();
                    if (returnCode != BAReturnCode.Success)
                    {
                        // The specific failure code is stored so later handlers and DetectComplete
                        // see it instead of the generic BAError.
                        _installerModel.ReturnCode = returnCode;
                        e.Cancel = true;
                        return;
                    }
                }
                else if (_bootstrapperCommand.Relation != RelationType.None)
                {
                    Logger.Instance.Log(LogLevel.Information, $"EvaluateLaunchConditions() skipped: {nameof(_bootstrapperCommand.Relation)} = {_bootstrapperCommand.Relation}");
                }
            }
            else
            {
                // Detection is cancelled without running the checks, and the code already stored
                // is left unchanged.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Evaluates the launch conditions.
        /// </summary>
        /// <returns>The bootstrapper application return code. The value is <see cref="BAReturnCode.Success"/> if
        /// the launch conditions are met; otherwise, the code of the first failed condition.</returns>
        protected virtual BAReturnCode EvaluateLaunchConditions()
        {
            BAReturnCode returnCode;
            // The battery, OS and adapter checks depend on UseBundleSettings, while the
            // blocked-extension check below always runs. The first failure is returned and the
            // remaining checks are skipped.
            if (_burnVariableProvider.UseBundleSettings)
            {
                returnCode = EvaluateSetupFlags();
                if (returnCode != BAReturnCode.Success) return returnCode;

                returnCode = EvaluateUnsupportedAdapterList();
                if (returnCode != BAReturnCode.Success) return returnCode;
            }

            returnCode = EvaluateBlockedExtensions();
            if (returnCode != BAReturnCode.Success) return returnCode;

            return BAReturnCode.Success;
        }

        /// <summary>
        /// Evaluates the pending reboot availability.
        /// </summary>
        /// <returns>The bootstrapper application return code. The value is <see cref="BAReturnCode.Success"/> if reboot is
        /// not pending; otherwise, <see cref="BAReturnCode.PendingReboot"/>.</returns>
        [CommonUtils.Testing.ExcludeFromCodeCoverage]
        private BAReturnCode EvaluateRebootPending()
        {
            bool rebootPending = _win32ApiWrapper.IsWURebootRequired();
            if (_burnVariableProvider != null && _coreBACommand != null
                && rebootPending && !_coreBACommand.IgnoreReboot && !_installerModel.IsEmbedded)
            {
                return BAReturnCode.PendingReboot;
            }

            return BAReturnCode.Success;
        }

        /// <summary>
        /// Evaluates the unsupported adapter list.
        /// </summary>
        /// <returns>The bootstrapper application return code. The value is <see cref="BAReturnCode.Success"/> if
        /// the package is supported; otherwise, <see cref="BAReturnCode.UnsupportedAdapter"/>.</returns>
        protected virtual BAReturnCode EvaluateUnsupportedAdapterList()
        {
            // Uninstall is never blocked by an adapter. For other actions the first listed ID that
            // PnP reports as present stops the loop.
            if (_installerModel.LaunchAction != LaunchAction.Uninstall)
            {
                foreach (string id in _installerModel.Bundle.UnsupportedAdapterList)
                {
                    if (_pnpDevice.IsPnPDeviceExists(id, true))
                    {
                        Logger.Instance.Log(LogLevel.Error, $"The following adapter is blocked: {id}");
                        return BAReturnCode.UnsupportedAdapter;
                    }
                }
            }

            return BAReturnCode.Success;
        }

        /// <summary>
        /// Evaluates the battery level and the OS version requirements.
        /// </summary>
        /// <returns>The bootstrapper application return code. The value is <see cref="BAReturnCode.Success"/> if
        /// setup conditions are met; otherwise, <see cref="BAReturnCode.LowBatteryLevel"/> or
        /// <see cref="BAReturnCode.UnsupportedOs"/>.</returns>
        protected virtual BAReturnCode EvaluateSetupFlags()
        {
            // MinBatteryLevel is nullable. When it is null the lifted < comparison below is false,
            // so no battery limit applies.
            int? minBatteryLevel = _installerModel.Bundle.MinBatteryLevel;

            // The battery check applies only when not on AC power, including when the line status
            // is unknown.
            if (_wpfWrapper.GetPowerLineStatus() != System.Windows.Forms.PowerLineStatus.Online)
            {
                // The battery fraction is scaled by 100 and truncated. For example, 0.157 gives
                // 15, which fails against a minimum of 20.
                var batteryLifePercent = (int)(100 * _wpfWrapper.GetBatteryLifePercent());
                if (batteryLifePercent < minBatteryLevel)
                {
                    Logger.Instance.Log(LogLevel.Error, $"Battery level is too low, {batteryLifePercent} < {minBatteryLevel}");
                    return BAReturnCode.LowBatteryLevel;
                }
            }

            // Like the adapter check, the OS version check is skipped for uninstall, so an old OS
            // can still remove the product.
            if (_installerModel.LaunchAction != LaunchAction.Uninstall)
            {
                Version minSupportedOsVersion = _installerModel.Bundle.MinSupportedOsVersion;
                Version currentOsVersion = _osSystem.GetOSVersion();
                if (currentOsVersion < minSupportedOsVersion)
                {
                    Logger.Instance.Log(LogLevel.Error, $"OS version is too old, {currentOsVersion} < {minSupportedOsVersion}");
                    return BAReturnCode.UnsupportedOs;
                }
            }

            return BAReturnCode.Success;
        }

        /// <inheritdoc/>
        public virtual void DetectCompatibleMsiPackage(object sender, DetectCompatibleMsiPackageEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectCompatibleMsiPackage)}(): Cancel = {e.Cancel} | " +
                $"CompatiblePackageId = {e.CompatiblePackageId} | CompatiblePackageVersion = {e.CompatiblePackageVersion} | " +
                $"HResult = {e.HResult} | PackageId = {e.PackageId}");
        }

        /// <summary>
        /// Handles the bundle and all packages' detection complete event.
        /// </summary>
        /// <param name="e">The <see cref="DetectCompleteEventArgs"/> instance containing the event data.</param>
        protected virtual void DetectComplete(DetectCompleteEventArgs e)
        {
            // Leaving the detecting state comes first. It is overwritten with Finalize on the
            // failure path.
            _installerModel.State = InstallerState.Idle;

            // Success requires both a zero engine status and no earlier failure code from
            // DetectBegin, the package handlers or DetectRelatedBundle.
            if (e.Status == 0 && _installerModel.ReturnCode == BAReturnCode.Success)
            {
                // Silent and passive runs plan straight away. With full UI nothing is planned
                // here, and the user picks the action in the window.
                if (_installerModel.Display == Display.None || _installerModel.Display == Display.Passive)
                {
                    // An already-installed bundle run silently or passively is repaired rather
                    // than reinstalled. An explicit Uninstall is left as it is.
                    if (_burnVariableProvider.WixBundleInstalled && _installerModel.LaunchAction != LaunchAction.Uninstall)
                    {
                        _installerModel.LaunchAction = LaunchAction.Repair;
                    }

                    _engine.Plan(_installerModel.LaunchAction);
                }
            }
            else
            {
                // A specific earlier code such as NewerProductFound is kept; only a
                // still-successful code is turned into BAError when the engine status failed.
                if (_installerModel.ReturnCode == BAReturnCode.Success)
                {
                    _installerModel.ReturnCode = BAReturnCode.BAError;
                }

                _installerModel.State = InstallerState.Finalize;

                // Without a UI nothing else would end the run, so the installer is closed here.
                if (_installerModel.Display == Display.None)
                {
                    _baInteractionService.CloseInstaller();
                }
            }

            // The splash screen is replaced by the window for every non-silent run, on both the
            // success and failure paths.
            if (_installerModel.Display != Display.None)
            {
                _engine.CloseSplashScreen();
                _baInteractionService.ShowInstallerWindow();
            }
        }

        /// <inheritdoc/>
        public virtual void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectComplete)}(): " +
                $"EligibleForCleanup = {e.EligibleForCleanup} | " +
                $"HResult = {e.HResult} | Status = {e.Status}");

            try
            {
                // Only a full-UI run of an installed bundle is switched to Modify. The protected
                // overload only rewrites the action for None or Passive, so the two rules never
                // act on the same run.
                if (_installerModel.Display != Display.None
                    && _installerModel.Display != Display.Passive
                    && _burnVariableProvider.WixBundleInstalled
                    && _installerModel.LaunchAction != LaunchAction.Help)
                {
                    _installerModel.LaunchAction = LaunchAction.Modify;
                }

                DetectComplete(e);
            }
            catch (Exception ex)
            {
                // An exception is handled like a failed detection, except that the splash screen
                // and window calls in the protected overload are not made.
                Logger.Instance.Log(LogLevel.Error, ex);

                _installerModel.ReturnCode = BAReturnCode.BAError;
                _installerModel.State = InstallerState.Finalize;

                if (_installerModel.Display == Display.None)
                {
                    _baInteractionService.CloseInstaller();
                }
            }
        }

        /// <inheritdoc/>
        public virtual void DetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectForwardCompatibleBundle)}(): " +
                $"BundleId = {e.BundleId} | BundleTag = {e.BundleTag} | " +
                $"Cancel = {e.Cancel} | HResult = {e.HResult} | MissingFromCache = {e.MissingFromCache} | " +
                $"PerMachine = {e.PerMachine} | " +
                $"RelationType = {e.RelationType} | Version = {e.Version}");
        }

        /// <inheritdoc/>
        public virtual void DetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectMsiFeature)}(): Cancel = {e.Cancel} | FeatureId = {e.FeatureId} | " +
                $"HResult = {e.HResult} | PackageId = {e.PackageId} | State = {e.State}");

            try
            {
                // Any exception, including a package that is not an MsiPackage, becomes BAError
                // and cancels further detection.
                SetMsiFeature(e.PackageId, e.FeatureId, e.State);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, ex);

                _installerModel.ReturnCode = BAReturnCode.BAError;

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sets the MSI feature state.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="state">The state.</param>
        protected virtual void SetMsiFeature(string packageId, string featureId, FeatureState state)
        {
            // The as cast yields null for a package of another type, which is reported as an
            // exception to the caller's catch.
            var msiPackage = _installerModel.Bundle.Packages[packageId] as MsiPackage;
            if (msiPackage == null)
            {
                throw new ArgumentNullException("msiPackage");
            }

            // Features the model does not list are ignored.
            if (msiPackage.Features.ContainsKey(featureId))
            {
                msiPackage.Features[featureId].FeatureState = state;
                // The planned action starts from the selection flag, Local when selected and
                // Absent otherwise, whatever state was detected. PlanStage.PlanMsiFeature later
                // reads and may raise this ActionState.
                msiPackage.Features[featureId].ActionState = msiPackage.Features[featureId].IsSelected ? FeatureState.Local : FeatureState.Absent;
            }
        }

        /// <inheritdoc/>
        public virtual void DetectPackageBegin(object sender, DetectPackageBeginEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectPackageBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId}");
            try
            {
                // Only packages known to the model and of INF or MSIX type get their own check.
                // Others rely on Burn's own detection, copied in DetectPackageComplete.
                if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
                {
                    var package = _installerModel.Bundle.Packages[e.PackageId];
                    if (package is InfPackage)
                    {
                        DetectInfPackage(package as InfPackage);
                    }
                    else if (package is MsixPackage)
                    {
                        DetectMsixPackage(package as MsixPackage);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, ex);

                // A failure here stops detection with BAError, which DetectComplete then treats as
                // a failed detect.
                _installerModel.ReturnCode = BAReturnCode.BAError;

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Detects the state of the specified INF package.
        /// </summary>
        /// <param name="package">The package.</param>
        protected virtual void DetectInfPackage(InfPackage package)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectInfPackage)}({package.Id})");

            // The package is first written as not installed, so the early return below still
            // leaves a defined value.
            _burnVariableProvider.SetCustomPackageInstalled(package.Id, false);

            // A secondary bundle never reports this package as installed. DetectRelatedBundle
            // clears IsPrimaryBundle when launched by a relation.
            if (!_baInteractionService.IsPrimaryBundle) return;

            bool isInstalled = true;

            // A package with no INF files is also marked not installable.
            if (package.InfFiles.Count == 0)
            {
                package.IsInstallable = false;
                isInstalled = false;
            }
            else if (!package.UninstallEnabled)
            {
                isInstalled = false;
            }
            else
            {
                try
                {
                    // Every INF must be found. The hash and class GUID stored per package and file
                    // name are used to look up the published INF name, and the first empty result
                    // ends the loop as not installed.
                    foreach (string infFile in package.InfFiles)
                    {
                        string fileName = System.IO.Path.GetFileName(infFile);
                        string hash = _burnVariableProvider.GetInfHash(package.Id, fileName);
                        string classGuid = _burnVariableProvider.GetInfClassGuid(package.Id, fileName);

                        if (string.IsNullOrEmpty(_pnpDevice.GetPublishedInfName(classGuid, hash)))
                        {
                            isInstalled = false;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogLevel.Error, $"Failed to detect INF state: {ex}");
                    // A lookup error counts as not installed instead of failing detection.
                    isInstalled = false;
                }
            }

            _burnVariableProvider.SetCustomPackageInstalled(package.Id, isInstalled);
        }

        /// <summary>
        /// Detects the state of the specified MSIX package.
        /// </summary>
        /// <param name="package">The package.</param>
        protected virtual void DetectMsixPackage(MsixPackage package)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectMsixPackage)}({package.Id})");

            _burnVariableProvider.SetCustomPackageInstalled(package.Id, false);

            // As with INF packages, a secondary bundle keeps the not-installed value written just
            // above.
            if (!_baInteractionService.IsPrimaryBundle) return;

            bool isInstalled = true;

            if (!package.UninstallEnabled)
            {
                isInstalled = false;
            }
            else
            {
                try
                {
                    if (_appInstallerWrapper.IsAppInstalled(package.Name, package.PerMachine))
                    {
                        if (_appInstallerWrapper.GetAppVersion(package.Name, package.PerMachine) < package.Version)
                        {
                            isInstalled = false;
                        }
                    }
                    else
                    {
                        isInstalled = false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogLevel.Error, $"Failed to detect MSIX state: {ex}");
                    // A query error counts as not installed instead of cancelling detection.
                    isInstalled = false;
                }
            }

            _burnVariableProvider.SetCustomPackageInstalled(package.Id, isInstalled);
        }

        /// <inheritdoc/>
        public virtual void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectPackageComplete)}(): Cached = {e.Cached} | " +
                $"HResult = {e.HResult} | PackageId = {e.PackageId} | State = {e.State} | Status = {e.Status}");

            // Burn's detected state is copied onto the model package. IDs the model does not know
            // are ignored.
            if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
            {
                _installerModel.Bundle.Packages[e.PackageId].PackageState = e.State;
            }
        }

        /// <inheritdoc/>
        public virtual void DetectPatchTarget(object sender, DetectPatchTargetEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectPatchTarget)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | ProductCode = {e.ProductCode} | State = {e.State}");
        }

        /// <inheritdoc/>
        public virtual void DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectRelatedBundle)}(): BundleTag = {e.BundleTag} | Cancel = {e.Cancel} | " +
                $"HResult = {e.HResult} | MissingFromCache = {e.MissingFromCache} | PerMachine = {e.PerMachine} | ProductCode = {e.ProductCode} | " +
                $"RelationType = {e.RelationType} | Version = {e.Version}");

            Logger.Instance.Log(LogLevel.Information, $"{nameof(BootstrapperCommand.Relation)} = {_bootstrapperCommand.Relation}");
            Logger.Instance.Log(LogLevel.Information, $"{nameof(LaunchAction)} = {_installerModel.LaunchAction}");

            var relatedBundle = new RelatedBundle
            {
                Id = e.ProductCode,
                Cached = !e.MissingFromCache,
                PerMachine = e.PerMachine,
                RelationType = e.RelationType,
                Tag = e.BundleTag,
                Version = new Version(e.Version)
            };
            // A repeated product code replaces the earlier entry, so the last report for an ID
            // wins.
            _installerModel.RelatedBundles.AddOrUpdate(relatedBundle.Id, relatedBundle, (key, oldValue) => relatedBundle);

            // The downgrade block applies only to a direct, non-uninstall launch. For example,
            // with downgrade disabled, a related 2.1.0 against this bundle's 2.0.5 sets
            // NewerProductFound and cancels.
            if (_bootstrapperCommand.Relation == RelationType.None
                && _installerModel.LaunchAction != LaunchAction.Uninstall)
            {
                var version = new Version(e.Version);
                if (!_burnVariableProvider.DowngradeEnabled && version > _burnVariableProvider.WixBundleVersion)
                {
                    _installerModel.ReturnCode = BAReturnCode.NewerProductFound;
                    e.Cancel = true;
                }
            }
            else if (_bootstrapperCommand.Relation != RelationType.None)
            {
                _installerModel.Display = Display.None;
                _baInteractionService.IsPrimaryBundle = false;
            }

            // Both values are overwritten on every call, so with several related bundles the last
            // one reported is kept.
            _burnVariableProvider.WixBundleRelationType = e.RelationType;
            _installerModel.RelatedBundleId = e.ProductCode;
        }

        /// <inheritdoc/>
        public virtual void DetectRelatedBundlePackage(object sender, DetectRelatedBundlePackageEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectRelatedBundlePackage)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | PerMachine = {e.PerMachine} | ProductCode = {e.ProductCode} | " +
                $"RelationType = {e.RelationType} | Version = {e.Version}");
        }

        /// <inheritdoc/>
        public virtual void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectRelatedMsiPackage)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"Operation = {e.Operation} | PackageId = {e.PackageId} | PerMachine = {e.PerMachine} | ProductCode = {e.ProductCode} | " +
                $"UpgradeCode = {e.UpgradeCode} | Version = {e.Version}");
        }

        /// <inheritdoc/>
        public virtual void DetectUpdate(object sender, DetectUpdateEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectUpdate)}(): Cancel = {e.Cancel} | Content = {e.Content} | " +
                $"ContentType = {e.ContentType} | " +
                $"Hash = {e.Hash} | HashAlgorithm = {e.HashAlgorithm} | HResult = {e.HResult} | Size = {e.Size} | StopProcessingUpdates = {e.StopProcessingUpdates} | " +
                $"Summary = {e.Summary} | Title = {e.Title} | UpdateLocation = {e.UpdateLocation} | Version = {e.Version}");
        }

        /// <inheritdoc/>
        public virtual void DetectUpdateBegin(object sender, DetectUpdateBeginEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectUpdateBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"Skip = {e.Skip} | UpdateLocation = {e.UpdateLocation}");
        }

        /// <inheritdoc/>
        public virtual void DetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Information, $"{nameof(DetectUpdateComplete)}(): HResult = {e.HResult} | IgnoreError = {e.IgnoreError} | " +
                $"Status = {e.Status}");
        }

        #endregion
    }
}
