using CommonUtils.OsDebugLog;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.CustomBAConfig;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using IO = System.IO;
using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.Core.InstallStages
{
    /// <summary>
    /// Base class used to handle WiX PlanXXX ("Plan" stage) events
    /// </summary>
    public abstract class PlanStageBase : InstallStage
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PlanStageBase"/> class.
        /// </summary>
        /// <param name="installStageContext"></param>
        public PlanStageBase(InstallStageContext installStageContext) : base(installStageContext) { }
        #endregion

        #region virtual functions
        /// <summary>
        /// Called by WiX before determining the actions for planned packages ("Plan" stage).
        /// </summary>
        public virtual void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageCount = {e.PackageCount}");
        }

        /// <summary>
        /// Called by WiX when an MSI package is compatible (already installed) but not targeted explicitly ("Plan" stage).
        /// </summary>
        public virtual void PlanCompatibleMsiPackageBegin(object sender, PlanCompatibleMsiPackageBeginEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanCompatibleMsiPackageBegin)}(): Cancel = {e.Cancel} | CompatiblePackageId = {e.CompatiblePackageId} | " +
                $"CompatiblePackageVersion = {e.CompatiblePackageVersion} | HResult = {e.HResult} | PackageId = {e.PackageId} | " +
                $"RecommendedRemove = {e.RecommendedRemove} | RequestRemove = {e.RequestRemove}");
        }

        /// <summary>
        /// Called by WiX after an MSI package has been added to the plan ("Plan" stage).
        /// </summary>
        public virtual void PlanCompatibleMsiPackageComplete(object sender, PlanCompatibleMsiPackageCompleteEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanCompatibleMsiPackageComplete)}(): CompatiblePackageId = {e.CompatiblePackageId} | " +
                $"HResult = {e.HResult} | PackageId = {e.PackageId} | RequestedRemove = {e.RequestedRemove} | Status = {e.Status}");
        }

        /// <summary>
        /// Called by WiX after the engine has created a plan for action ("Plan" stage).
        /// </summary>
        public virtual void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanComplete)}(): HResult = {e.HResult} | Status = {e.Status}");

            try
            {
                // A non-zero status means the engine failed to plan, so nothing is applied; the
                // return code is set to BAError only if no earlier error code has been recorded.
                if (e.Status != 0)
                {
                    if (_installerModel.ReturnCode == BAReturnCode.Success)
                    {
                        _installerModel.ReturnCode = BAReturnCode.BAError;
                    }
                    _installerModel.State = InstallerState.Finalize;

                    // If silent, close the installer.
                    if (_installerModel.Display == Display.None)
                    {
                        _baInteractionService.CloseInstaller();
                    }
                    return;
                }

                // Packages are walked in dictionary order, but each package's arguments depend
                // only on that package and the shared burn variables, so the order of packages
                // does not change the result.
                foreach (KeyValuePair<string, Package> entry in _installerModel.Bundle.Packages)
                {
                    // Check if pre-install package is active
                    if (entry.Value.Id == "Pre_Install" && entry.Value.ActionState != ActionState.None)
                    {
                        //
                        // Configure pre-install custom package arguments
                        //

                        // Remove trailing backslash.
                        string sourcePath = _burnVariableProvider.StartupDir.TrimEnd('\\');

                        // Basic installer arguments
                        string arguments = "-bd \"" + sourcePath + "\" -bc \"" + _burnVariableProvider.BundleCacheDir + "\" " +
                                           $"-bpa \"{_burnVariableProvider.ProcessorArchitecture}\" " +
                                           "-bpk \"" + _burnVariableProvider.WixBundleProviderKey + "\" " +
                                           $"-bdia \"{_coreBACommand.DisplayInAppsOption}\" " +
                                           "-l \"" + _engine.GetVariableString(entry.Value.LogPathVariable) + "\"";

                        // Extra arguments
                        List<string> infFiles = new List<string>();
                        // This is a second pass over all packages, so INF files from every INF
                        // extension package go to the pre-install package, not only from packages
                        // that come after it in the dictionary.
                        foreach (KeyValuePair<string, Package> packageEntry in _installerModel.Bundle.Packages)
                        {
                            if (packageEntry.Value is InfExtensionPackage)
                            {
                                foreach (string file in ((InfExtensionPackage)packageEntry.Value).InfFiles)
                                {
                                    string filePath = IO::Path.Combine(sourcePath, file);
                                    // INF files missing from the startup directory are silently
                                    // left out, unlike the extra files below, where a missing file
                                    // aborts the plan.
                                    if (_fileSystem.FileExists(filePath))
                                    {
                                        infFiles.Add(file);
                                    }
                                }
                            }
                        }
                        if (infFiles.Count > 0)
                        {
                            // With files "a.inf" and "b.inf" the argument becomes -ei
                            // "'a.inf','b.inf'"; each name is wrapped in single quotes inside one
                            // double-quoted list.
                            arguments += " -ei \"" + string.Join(",", infFiles.Select(x => $"'{x}'")) + "\"";
                        }

                        // Configure extra files in SourcePath
                        List<string> extraFiles = GetExtraFiles();
                        if (extraFiles.Count > 0)
                        {
                            // Throw an exception if at least one file does not exist.
                            foreach (var file in extraFiles)
                            {
                                string filePath = IO::Path.Combine(sourcePath, file);
                                if (!_fileSystem.FileExists(filePath))
                                {
                                    // The exception is caught below, so a missing extra file ends
                                    // the run with BAError and moves to Finalize instead of
                                    // applying the plan.
                                    throw new Exception($"File '{filePath}' does not exist.");
                                }
                            }
                            
                            // Create installer arguments string.
                            arguments += " -ef \"" + string.Join(",", extraFiles.Select(x => $"'{x}'")) + "\"";
                        }

                        // Configure pre-install package arguments
                        _burnVariableProvider.SetPreInstallPackageInstallArguments(entry.Key, arguments);
                    }

                    // Configure custom arguments for INF/MSIX packages.
                    if (entry.Value is InfPackage || entry.Value is MsixPackage)
                    {
                        // Only packages with a planned action get a log path appended, so skipped
                        // packages keep the arguments they already had.
                        if (entry.Value.ActionState != ActionState.None)
                        {
                            string installArguments = _burnVariableProvider.GetCustomPackageInstallArguments(entry.Key);
                            string repairArguments = _burnVariableProvider.GetCustomPackageRepairArguments(entry.Key);
                            string uninstallArguments = _burnVariableProvider.GetCustomPackageUninstallArguments(entry.Key);

                            // Appends the log switch to arguments written earlier in the plan for
                            // this package; if no arguments were set before this point, the value
                            // starts with the log switch alone.
                            _burnVariableProvider.SetCustomPackageInstallArguments(entry.Key, installArguments + " -l \"" +
                                _engine.GetVariableString(entry.Value.LogPathVariable) + "\"");
                            _burnVariableProvider.SetCustomPackageRepairArguments(entry.Key, repairArguments + " -l \"" +
                                _engine.GetVariableString(entry.Value.LogPathVariable) + "\"");
                            _burnVariableProvider.SetCustomPackageUninstallArguments(entry.Key, uninstallArguments + " -l \"" +
                                _engine.GetVariableString(entry.Value.LogPathVariable) + "\"");
                        }
                    }
                }

                // Apply right away (silent and passive) or advance to the summary page (full UI)
                if (_installerModel.Display == Display.None || _installerModel.Display == Display.Passive)
                {
                    // Silent and passive runs have no summary page, so the plan is applied at
                    // once; full UI waits for the user on the Summary state.
                    _engine.Apply(_baInteractionService.WindowHandle);
                }
                else
                {
                    _installerModel.State = InstallerState.Summary;
                }
            }
            catch (Exception exc)
            {
                // Any failure while building arguments ends the run the same way as a failed plan,
                // but here the return code is always overwritten with BAError.
                Logger.Instance.Log(LogLevel.Error, exc);
                _installerModel.ReturnCode = BAReturnCode.BAError;
                _installerModel.State = InstallerState.Finalize;
                // If silent, close the installer.
                if (_installerModel.Display == Display.None)
                {
                    _baInteractionService.CloseInstaller();
                }
            }
        }

        /// <summary>
        /// Gets the list of extra files to copy to the pre-install package sources.
        /// </summary>
        protected virtual List<String> GetExtraFiles()
        {
            // When bundle settings are used, setup.xml must sit next to the bundle, and it is then
            // passed to the pre-install package as an extra file.
            if (_burnVariableProvider.UseBundleSettings)
            {
                return new List<string> { "setup.xml" };
            }
            return new List<String>();
        }

        /// <summary>
        /// Called by WiX when a related forward compatible bundle is detected ("Plan" stage).
        /// </summary>
        public virtual void PlanForwardCompatibleBundle(object sender, PlanForwardCompatibleBundleEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanForwardCompatibleBundle)}(): BundleCode = {e.BundleCode} | BundleTag = {e.BundleTag} | " +
                $"Cancel = {e.Cancel} | HResult = {e.HResult} | IgnoreBundle = {e.IgnoreBundle} | " +
                $"PerMachine = {e.PerMachine} | RecommendedIgnoreBundle = {e.RecommendedIgnoreBundle} | " +
                $"RelationType = {e.RelationType} | Version = {e.Version}");
        }

        /// <summary>
        /// Get target state for specific MSI package feature.
        /// </summary>
        protected virtual FeatureState PlanMsiFeature(string packageId, string featureId)
        {
            // The caller checks that the package id exists, but if that package is not an MSI
            // package the cast yields null and the next line throws.
            MsiPackage msiPackage = _installerModel.Bundle.Packages[packageId] as MsiPackage;
            if (msiPackage.Features.ContainsKey(featureId))
            {
                return msiPackage.Features[featureId].ActionState;
            }
            return FeatureState.Unknown;
        }

        /// <summary>
        /// Called by WiX when detect current selection of the feature in an MSI package ("Plan" stage).
        /// </summary>
        public virtual void PlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanMsiFeature)}(): Cancel = {e.Cancel} | FeatureId = {e.FeatureId} | " +
                $"HResult = {e.HResult} | PackageId = {e.PackageId} | RecommendedState = {e.RecommendedState} | State = {e.State}");

            if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
            {
                FeatureState state = PlanMsiFeature(e.PackageId, e.FeatureId);
                // Unknown means the model has no entry for this feature, so the engine's
                // recommended state is kept rather than forcing a state.
                if (state == FeatureState.Unknown)
                {
                    e.State = e.RecommendedState;
                }
                else
                {
                    e.State = state;
                }
            }
        }

        /// <summary>
        /// Called by WiX when determining the action to execute for an MSI package during "Apply" stage.
        /// </summary>
        public virtual void PlanMsiPackage(object sender, PlanMsiPackageEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanMsiPackage)}(): Action = {e.Action} | ActionMsiProperty = {e.ActionMsiProperty} | " +
                $"Cancel = {e.Cancel} | DisableExternalUiHandler = {e.DisableExternalUiHandler} | FileVersioning = {e.FileVersioning} | " +
                $"HResult = {e.HResult} | PackageId = {e.PackageId} | RecommendedFileVersioning = {e.RecommendedFileVersioning} | " +
                $"ShouldExecute = {e.ShouldExecute} | UiLevel = {e.UiLevel}");

            if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
            {
                MsiPackage msiPackage = _installerModel.Bundle.Packages[e.PackageId] as MsiPackage;
                if (msiPackage != null)
                {
                    // Only Modify is copied into the model; other actions leave the package action
                    // state as set when the package was planned.
                    if (e.Action == ActionState.Modify)
                    {
                        // MSI package state is used to determine the state of every MSI feature
                        msiPackage.ActionState = ActionState.Modify;
                    }
                }
            }
        }

        /// <summary>
        /// Called by WiX when the compatible package actions are planned.
        /// </summary>
        public virtual void PlannedCompatiblePackage(object sender, PlannedCompatiblePackageEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlannedCompatiblePackage)}(): CompatiblePackageId = {e.CompatiblePackageId} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | Remove = {e.Remove}");
        }

        /// <summary>
        /// Called by WiX when the package actions are planned ("Plan" stage).
        /// </summary>
        public virtual void PlannedPackage(object sender, PlannedPackageEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlannedPackage)}(): Cache = {e.Cache} | Execute = {e.Execute} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | Rollback = {e.Rollback} | Uncache = {e.Uncache}");
        }

        /// <summary>
        /// Plan pre-install package.
        /// </summary>
        private RequestState PlanPreInstallPackage()
        {
            // The pre-install package runs only on Install; on Repair, Uninstall and other actions
            // it is never requested.
            if (_installerModel.LaunchAction == LaunchAction.Install)
            {
                return RequestState.Present;
            }
            return RequestState.None;
        }

        /// <summary>
        /// Plan package.
        /// </summary>
        /// <returns>Request state</returns>
        protected virtual RequestState PlanPackage(string packageId, RequestState recommendedState, bool cached)
        {
            RequestState state = recommendedState;
            Package package = _installerModel.Bundle.Packages[packageId];
            // A package that is neither cached nor recommended for any action keeps its
            // recommended None state without further checks.
            if (cached || recommendedState != RequestState.None)
            {
                // Packages not listed in the installation mode are always skipped, whatever the
                // launch action is.
                if (!((IBundle)_installerModel.Bundle).InstallationMode.Packages.ContainsKey(packageId))
                {
                    state = RequestState.None;
                }
                else if (_installerModel.LaunchAction == LaunchAction.Install)
                {
                    // Install the package only if enabled for install.
                    if (!package.IsInstallable)
                    {
                        state = RequestState.None;
                    }
                }
                // Repair only packages that are present or cached
                else if (_installerModel.LaunchAction == LaunchAction.Repair)
                {
                    // Repair on a cached but absent package requests Repair, which
                    // GetPackageActionState turns into Install.
                    if (package.PackageState == PackageState.Present || cached)
                    {
                        state = RequestState.Repair;
                    }
                    else
                    {
                        state = RequestState.None;
                    }
                }
                // Uninstall package if explicitly enabled.
                else if (_installerModel.LaunchAction == LaunchAction.Uninstall)
                {
                    // Only INF packages need an explicit opt-in to be removed; every other package
                    // type keeps the recommended uninstall state.
                    if (package is InfPackage && !((InfPackage)package).UninstallEnabled)
                    {
                        state = RequestState.None;
                    }
                }
            }
            return state;
        }

        /// <summary>
        /// Called by WiX before execution of an individual package ("Plan" stage).
        /// </summary>
        public virtual void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanPackageBegin)}(): Cached = {e.Cached} | CacheType = {e.CacheType} | " +
                $"Cancel = {e.Cancel} | CurrentState = {e.CurrentState} | HResult = {e.HResult} | InstallCondition = {e.InstallCondition} | " +
                $"PackageId = {e.PackageId} | RecommendedCacheType = {e.RecommendedCacheType} | RecommendedState = {e.RecommendedState} | " +
                $"RepairCondition = {e.RepairCondition} | State = {e.State}");

            if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
            {
                if (e.PackageId == "Pre_Install")
                {
                    e.State = PlanPreInstallPackage();
                }
                else
                {
                    e.State = PlanPackage(e.PackageId, e.RecommendedState, e.Cached);
                }

                // Calculate package action state based on package state and requested state.
                Package package = _installerModel.Bundle.Packages[e.PackageId];
                package.ActionState = GetPackageActionState(e.CurrentState, e.State);
                if (package.ActionState != ActionState.None)
                {
                    // Configure INF/MSIX packages.
                    if (package is InfPackage)
                    {
                        ConfigureInfPackage((InfPackage)package);
                    }
                    else if (package is MsixPackage)
                    {
                        ConfigureMsixPackage((MsixPackage)package);
                    }
                }
            }
        }
        
        /// <summary>
        /// Calculates the action state for a given package state and the requested state.
        /// </summary>
        /// <param name="currentState"></param>
        /// <param name="state"></param>
        /// <returns>Action state</returns>
        private ActionState GetPackageActionState(PackageState currentState, RequestState state)
        {
            // Absent plus Present, Mend or Repair gives Install; Present plus Absent or
            // ForceAbsent gives Uninstall; Present plus Repair gives Repair; every other pair
            // gives None.
            if (currentState == PackageState.Absent)
            {
                if (state == RequestState.Present || state == RequestState.Mend || state == RequestState.Repair)
                {
                    return ActionState.Install;
                }
            }
            if (currentState == PackageState.Present)
            {
                if (state == RequestState.Absent || state == RequestState.ForceAbsent)
                {
                    return ActionState.Uninstall;
                }
            }
            if (currentState == PackageState.Present && state == RequestState.Repair)
            {
                return ActionState.Repair;
            }
            return ActionState.None;
        }

        /// <summary>
        /// Configures the specified INF package.
        /// </summary>
        /// <param name="package">Package.</param>
        protected virtual void ConfigureInfPackage(InfPackage package)
        {
            Logger.Instance.Log(LogLevel.Info, $"ConfigureInfPackage({package.Id})");

            // Set custom arguments for install and uninstall based on package-specific execution strategies.
            string bundleCacheDir;
            // On uninstall of a related bundle the INF sources live in that bundle's folder under
            // the package cache, not in this bundle's cache folder.
            if (_installerModel.RelatedBundleId != null && _installerModel.LaunchAction == LaunchAction.Uninstall)
            {
                bundleCacheDir = IO::Path.Combine(_burnVariableProvider.PackageCacheDir, _installerModel.RelatedBundleId);
            }
            else
            {
                bundleCacheDir = _burnVariableProvider.BundleCacheDir;
            }

            // For package "P" with files "a.inf" and "b.inf" in cache folder C, the install value
            // becomes -pi P -bc "C" -f "'a.inf','b.inf'" -i.
            string args = $"-pi {package.Id} -bc \"{bundleCacheDir}\" -f \"" +
                string.Join(",", package.InfFiles.Select(x => $"'{x}'")) + "\"";
            if (_coreBACommand.DryMode)
            {
                args += " -dry";
            }
            if (package.CleanInstall)
            {
                args += " -ci";
            }
            if (_coreBACommand.IgnoreReboot)
            {
                args += " -ignorereboot";
            }
            // All three command lines share the same base and differ only in the trailing -i, -r
            // or -u switch.
            _burnVariableProvider.SetCustomPackageInstallArguments(package.Id, args + " -i");
            _burnVariableProvider.SetCustomPackageRepairArguments(package.Id, args + " -r");
            _burnVariableProvider.SetCustomPackageUninstallArguments(package.Id, args + " -u");

            Logger.Instance.Log(LogLevel.Info, $"Uninstall arguments set for package {package.Id}: {args} -u");
        }

        /// <summary>
        /// Configures the specified MSIX package.
        /// </summary>
        /// <param name="package">Package.</param>
        protected virtual void ConfigureMsixPackage(MsixPackage package)
        {
            Logger.Instance.Log(LogLevel.Info, $"ConfigureMsixPackage({package.Id})");

            // Set custom arguments for install and uninstall based on package-specific execution strategies.
            string sourceFile = IO::Path.Combine(package.SourcePath, package.SourceFile);
            // The source file path is combined from the package's source path and file name, so a
            // rooted SourceFile replaces SourcePath entirely.
            string args = $"-pi {package.Id} -sf \"{sourceFile}\"";
            if (package.PerMachine)
            {
                args += " -pm";
            }
            if (package.InstallDependencies)
            {
                args += " -dep";
            }
            if (_coreBACommand.DryMode)
            {
                args += " -dry";
            }
            _burnVariableProvider.SetCustomPackageInstallArguments(package.Id, args + " -i");
            _burnVariableProvider.SetCustomPackageRepairArguments(package.Id, args + " -r");
            _burnVariableProvider.SetCustomPackageUninstallArguments(package.Id, args + " -u");

            Logger.Instance.Log(LogLevel.Info, $"Uninstall arguments set for package {package.Id}: {args} -u");
        }

        /// <summary>
        /// Called by WiX when the engine has finished submitting all the actions for a package (such as MSI database properties) to be applied ("Plan" stage).
        /// </summary>
        public virtual void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanPackageComplete)}(): HResult = {e.HResult} | PackageId = {e.PackageId} | " +
                $"Requested = {e.Requested} | Status = {e.Status}");
        }

        /// <summary>
        /// Called by WiX when a patch target is detected ("Plan" stage).
        /// </summary>
        public virtual void PlanPatchTarget(object sender, PlanPatchTargetEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanPatchTarget)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | ProductCode = {e.ProductCode} | RecommendedState = {e.RecommendedState} | State = {e.State}");
        }

        /// <summary>
        /// Called by WiX when a related bundle is detected ("Plan" stage).
        /// </summary>
        public virtual void PlanRelatedBundle(object sender, PlanRelatedBundleEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanRelatedBundle)}(): BundleCode = {e.BundleCode} | Cancel = {e.Cancel} | " +
                $"HResult = {e.HResult} | RecommendedState = {e.RecommendedState} | State = {e.State}");

            // Keep the recommended state when launched with a relation to another bundle.
            if (_bootstrapperCommand.Relation != RelationType.None)
            {
                return;
            }

            // Remove the related bundle.
            e.State = RequestState.Absent;
        }

        /// <summary>
        /// Called by WiX after related bundle is detected ("Plan" stage).
        /// </summary>
        public virtual void PlanRelatedBundleType(object sender, PlanRelatedBundleTypeEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanRelatedBundleType)}(): BundleCode = {e.BundleCode} | Cancel = {e.Cancel} | " +
                $"HResult = {e.HResult} | RecommendedType = {e.RecommendedType} | Type = {e.Type}");
        }

        /// <summary>
        /// Called by WiX when a restore related bundle is detected ("Plan" stage).
        /// </summary>
        public virtual void PlanRestoreRelatedBundle(object sender, PlanRestoreRelatedBundleEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanRestoreRelatedBundle)}(): BundleCode = {e.BundleCode} | Cancel = {e.Cancel} | " +
                $"HResult = {e.HResult} | RecommendedState = {e.RecommendedState} | State = {e.State}");
        }

        /// <summary>
        /// Called by WiX when a rollback boundary is planned ("Plan" stage).
        /// </summary>
        public virtual void PlanRollbackBoundary(object sender, PlanRollbackBoundaryEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Info,
                $"{nameof(PlanRollbackBoundary)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
                $"RecommendedTransaction = {e.RecommendedTransaction} | RollbackBoundaryId = {e.RollbackBoundaryId} | Transaction = {e.Transaction}");
        }
        #endregion
    }
}
