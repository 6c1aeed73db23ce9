using CommonUtils.OsDebugLog;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Data;
using System;
using System.Windows.Forms;
using WixToolset.BootstrapperApplicationApi;
using CommonUtils.Testing;
using IOPath = System.IO.Path;

namespace BRIVIRIO.Core.InstallStages
{
	/// <summary>
	/// Base for the detect stage, with handlers for the Burn detect events. Detection writes its
	/// results into the installer model and the Burn variables, and setting e.Cancel on a failure
	/// stops the rest of detection.
	/// </summary>
	public abstract class DetectStageBase : InstallStage
	{
		protected abstract BAReturnCode EvaluateBlockedExtensions();

		public DetectStageBase(InstallStageContext installStageContext) : base(installStageContext)
		{
		}

		public virtual void DetectBegin(object sender, DetectBeginEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectBegin)}(): Cached = {e.Cached} | Cancel = {e.Cancel} | " +
				$"HResult = {e.HResult} | PackageCount = {e.PackageCount} | RegistrationType = {e.RegistrationType}");

			// Init installer model once and detect installation type
			_installerModel.Display = _burnVariableProvider.WixBundleUILevel;
			if (_installerModel.Display == Display.Embedded)
			{
				_installerModel.IsEmbedded = true;
				_installerModel.Display = Display.None;
			}
			else if (_installerModel.Display != Display.None)
			{
				// A resumed run is kept passive even when the full UI was asked for, so a run that
				// was interrupted, rebooted or suspended goes on without waiting for the user.
				switch (_bootstrapperCommand.Resume)
				{
					case ResumeType.Interrupted:
					case ResumeType.Reboot:
					case ResumeType.Suspend:
						_installerModel.Display = Display.Passive;
						break;
				}
			}

			// A failure code set earlier is kept as it is, and detection is cancelled without
			// running the launch conditions.
			if (_installerModel.ReturnCode == BAReturnCode.Success)
			{
				// Help only shows usage, so the launch conditions are skipped and help still shows
				// on a machine that would fail them.
				if (_installerModel.LaunchAction != LaunchAction.Help)
				{
					BAReturnCode val = EvaluateLaunchConditions();
					if (val != BAReturnCode.Success)
					{
						_installerModel.ReturnCode = val;
						e.Cancel = true;
						return;
					}
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Checks that launch conditions are met.
		/// </summary>
		/// <returns>Resulting code if one or more launch conditions are not met.</returns>
		protected virtual BAReturnCode EvaluateLaunchConditions()
		{
			// Setup flags run before the adapter list, so when both fail the code reported is the
			// battery or OS one. Blocked extensions are checked even when bundle settings are off.
			if (_burnVariableProvider.UseBundleSettings)
			{
				BAReturnCode returnCode = EvaluateSetupFlags();
				if (returnCode != BAReturnCode.Success)
				{
					return returnCode;
				}
				returnCode = EvaluateUnsupportedAdapterList();
				if (returnCode != BAReturnCode.Success)
				{
					return returnCode;
				}
			}
			BAReturnCode bAReturnCode = EvaluateBlockedExtensions();
			if (bAReturnCode != BAReturnCode.Success)
			{
				return bAReturnCode;
			}
			return BAReturnCode.Success;
		}

		[ExcludeFromCodeCoverage]
		private BAReturnCode EvaluateRebootPending()
		{
			bool isWURebootRequired = _win32ApiWrapper.IsWURebootRequired();
			// A pending Windows Update reboot blocks setup only when the command line does not
			// ignore reboots and the run is not embedded.
			if (_burnVariableProvider != null && _coreBACommand != null && isWURebootRequired && !_coreBACommand.IgnoreReboot && !_installerModel.IsEmbedded)
			{
				return BAReturnCode.PendingReboot;
			}
			return BAReturnCode.Success;
		}

		protected virtual BAReturnCode EvaluateUnsupportedAdapterList()
		{
			// Uninstall skips this check, so a product can still be removed from a machine that
			// has a blocked adapter.
			if (_installerModel.LaunchAction != LaunchAction.Uninstall)
			{
				// The first adapter found stops the scan, so only that one is logged.
				foreach (string unsupportedAdapter in _installerModel.Bundle.UnsupportedAdapterList)
				{
					if (_pnpDevice.IsPnPDeviceExists(unsupportedAdapter, true))
					{
						Logger.Instance.Log(LogLevel.Error, "The following adapter is blocked: " + unsupportedAdapter);
						return BAReturnCode.UnsupportedAdapter;
					}
				}
			}
			return BAReturnCode.Success;
		}

		protected virtual BAReturnCode EvaluateSetupFlags()
		{
			// If no minimum is set, the comparison with null is false and the battery never blocks
			// setup.
			int? minBatteryLevel = _installerModel.Bundle.MinBatteryLevel;
			// Battery level is only checked when the machine is not on AC power.
			if (_wpfWrapper.GetPowerLineStatus() != PowerLineStatus.Online)
			{
				// A fraction is turned into whole percent and truncated, for example 0.257 becomes
				// 25, which fails against a minimum of 26.
				int num = (int)(100f * _wpfWrapper.GetBatteryLifePercent());
				if (num < minBatteryLevel)
				{
					Logger.Instance.Log(LogLevel.Error, $"Battery level is too low, {num} < {minBatteryLevel}");
					return BAReturnCode.LowBatteryLevel;
				}
			}
			// The OS version is not checked on uninstall, so removal still works on an OS below
			// the minimum.
			if (_installerModel.LaunchAction != LaunchAction.Uninstall)
			{
				Version minSupportedOsVersion = _installerModel.Bundle.MinSupportedOsVersion;
				Version oSVersion = _osSystem.GetOSVersion();
				if (oSVersion < minSupportedOsVersion)
				{
					Logger.Instance.Log(LogLevel.Error, $"OS version is too old, {oSVersion} < {minSupportedOsVersion}");
					return BAReturnCode.UnsupportedOs;
				}
			}
			return BAReturnCode.Success;
		}

		public virtual void DetectCompatibleMsiPackage(object sender, DetectCompatibleMsiPackageEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectCompatibleMsiPackage)}(): Cancel = {e.Cancel} | " +
				$"CompatiblePackageId = {e.CompatiblePackageId} | CompatiblePackageVersion = {e.CompatiblePackageVersion} | " +
				$"HResult = {e.HResult} | PackageId = {e.PackageId}");
		}

		protected virtual void DetectComplete(DetectCompleteEventArgs e)
		{
			_installerModel.State = InstallerState.Idle;
			// Status 0 means detection succeeded. Only silent and passive runs plan at once. The
			// full UI waits for the user to pick an action.
			if (e.Status == 0 && _installerModel.ReturnCode == BAReturnCode.Success)
			{
				if (_installerModel.Display == Display.None || _installerModel.Display == Display.Passive)
				{
					// An installed bundle run silently is repaired rather than installed again.
					if (_burnVariableProvider.WixBundleInstalled && _installerModel.LaunchAction != LaunchAction.Uninstall)
					{
						_installerModel.LaunchAction = LaunchAction.Repair;
					}
					_engine.Plan(_installerModel.LaunchAction);
				}
			}
			else
			{
				// A failed detect status with no code set yet is reported as a BA error, so the
				// run never ends as a success.
				if (_installerModel.ReturnCode == BAReturnCode.Success)
				{
					_installerModel.ReturnCode = BAReturnCode.BAError;
				}
				_installerModel.State = InstallerState.Finalize;
				// Only a silent run closes here. With a UI, the window below shows the final
				// state.
				if (_installerModel.Display == Display.None)
				{
					_baInteractionService.CloseInstaller();
				}
			}
			if (_installerModel.Display != Display.None)
			{
				_baInteractionService.ShowInstallerWindow();
			}
		}

		public virtual void DetectComplete(object sender, DetectCompleteEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectComplete)}(): EligibleForCleanup = {e.EligibleForCleanup} | " +
				$"HResult = {e.HResult} | Status = {e.Status}");
			try
			{
				// With the full UI, an installed bundle opens in Modify so the user can choose
				// what to do. Silent and passive runs are left to the repair rule in
				// DetectComplete(e).
				if (_installerModel.Display != Display.None && _installerModel.Display != Display.Passive && _burnVariableProvider.WixBundleInstalled)
				{
					_installerModel.LaunchAction = LaunchAction.Modify;
				}
				DetectComplete(e);
			}
			catch (Exception ex)
			{
				Logger.Instance.Log(LogLevel.Error, ex);
				_installerModel.ReturnCode = BAReturnCode.BAError;
				_installerModel.State = InstallerState.Finalize;
				if (_installerModel.Display == Display.None)
				{
					_baInteractionService.CloseInstaller();
				}
			}
		}

		public virtual void DetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, "DetectForwardCompatibleBundle(): BundleId = " + e.BundleId + " | " +
				"BundleTag = " + e.BundleTag + " | " +
				$"Cancel = {e.Cancel} | HResult = {e.HResult} | MissingFromCache = {e.MissingFromCache} | PerMachine = {e.PerMachine} | " +
				$"RelationType = {e.RelationType} | Version = {e.Version}");
		}

		public virtual void DetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectMsiFeature)}(): Cancel = {e.Cancel} | FeatureId = {e.FeatureId} | " +
				$"HResult = {e.HResult} | PackageId = {e.PackageId} | State = {e.State}");
			try
			{
				SetMsiFeature(e.PackageId, e.FeatureId, e.State);
			}
			catch (Exception ex)
			{
				Logger.Instance.Log(LogLevel.Error, ex);
				_installerModel.ReturnCode = BAReturnCode.BAError;
				e.Cancel = true;
			}
		}

		protected virtual void SetMsiFeature(string packageId, string featureId, FeatureState state)
		{
			// Features are only reported for MSI packages. Any other package type throws, and the
			// caller turns that into a BA error.
			if (!(_installerModel.Bundle.Packages[packageId] is MsiPackage msiPackage))
			{
				throw new ArgumentNullException("msiPackage");
			}
			// Features the bundle model does not list are ignored.
			if (msiPackage.Features.ContainsKey(featureId))
			{
				msiPackage.Features[featureId].FeatureState = state;
				// The planned action follows the selection: selected features are installed
				// locally and the rest are removed.
				msiPackage.Features[featureId].ActionState = (msiPackage.Features[featureId].IsSelected ? FeatureState.Local : FeatureState.Absent);
			}
		}

		public virtual void DetectPackageBegin(object sender, DetectPackageBeginEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectPackageBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
				"PackageId = " + e.PackageId);
			try
			{
				if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
				{
					Package package = _installerModel.Bundle.Packages[e.PackageId];
					if (package is InfPackage)
					{
						DetectInfPackage(package as InfPackage);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Instance.Log(LogLevel.Error, ex);
				_installerModel.ReturnCode = BAReturnCode.BAError;
				e.Cancel = true;
			}
		}

		protected virtual void DetectInfPackage(InfPackage package)
		{
			Logger.Instance.Log(LogLevel.Debug, "DetectInfPackage(" + package.Id + ")");
			// Starts as not installed, so every early return below leaves it false.
			_burnVariableProvider.SetInfPackageInstalled(package.Id, value: false);
			// Only the primary bundle checks driver state. A related bundle run leaves the package
			// marked not installed.
			if (!_baInteractionService.IsPrimaryBundle)
			{
				return;
			}
			bool flag = true;
			// A package with no INF files can't be installed and is never reported as installed.
			if (package.InfFiles.Count == 0)
			{
				package.IsInstallable = false;
				flag = false;
			}
			else if (!package.UninstallEnabled)
			{
				flag = false;
			}
			else
			{
				try
				{
					foreach (string infFile in package.InfFiles)
					{
						string fileName = IOPath.GetFileName(infFile);
						string infHash = _burnVariableProvider.GetInfHash(package.Id, fileName);
						string infClassGuid = _burnVariableProvider.GetInfClassGuid(package.Id, fileName);
						if (string.IsNullOrEmpty(_pnpDevice.GetPublishedInfName(infClassGuid, infHash)))
						{
							flag = false;
							break;
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Instance.Log(LogLevel.Error, $"Failed to detect INF state: {ex}");
					flag = false;
				}
			}
			if (flag)
			{
				_burnVariableProvider.SetInfPackageInstalled(package.Id, value: true);
			}
		}

		public virtual void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectPackageComplete)}(): Cached = {e.Cached} | HResult = {e.HResult} | " +
				$"PackageId = {e.PackageId} | State = {e.State} | Status = {e.Status}");
			if (_installerModel.Bundle.Packages.ContainsKey(e.PackageId))
			{
				_installerModel.Bundle.Packages[e.PackageId].PackageState = e.State;
			}
		}

		public virtual void DetectPatchTarget(object sender, DetectPatchTargetEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectPatchTarget)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
				$"PackageId = {e.PackageId} | ProductCode = {e.ProductCode} | State = {e.State}");
		}

		public virtual void DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectRelatedBundle)}(): BundleTag = {e.BundleTag} | Cancel = {e.Cancel} | " +
				$"HResult = {e.HResult} | MissingFromCache = {e.MissingFromCache} | PerMachine = {e.PerMachine} | ProductCode = {e.ProductCode} | " +
				$"RelationType = {e.RelationType} | Version = {e.Version}");
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(_bootstrapperCommand.Relation)} = {_bootstrapperCommand.Relation}");
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(_installerModel.LaunchAction)} = {_installerModel.LaunchAction}");

			RelatedBundle relatedBundle = new RelatedBundle
			{
				Id = e.ProductCode,
				Cached = !e.MissingFromCache,
				PerMachine = e.PerMachine,
				RelationType = e.RelationType,
				Tag = e.BundleTag,
				Version = new Version(e.Version)
			};

			// Repeated reports for the same product code replace the earlier entry, so each bundle
			// is stored only once.
			_installerModel.RelatedBundles.AddOrUpdate(relatedBundle.Id, relatedBundle, (key, oldValue) => relatedBundle);

			// Only a run started directly, not one started by a related bundle, blocks on a newer
			// installed version. Uninstall is never blocked, so the product can always be removed.
			if (_bootstrapperCommand.Relation == RelationType.None && _installerModel.LaunchAction != LaunchAction.Uninstall)
			{
				Version other = new Version(e.Version);
				// For example, if 2.1.0 is installed and this bundle is 2.0.0, setup stops with
				// NewerProductFound unless downgrade is enabled.
				if (!_burnVariableProvider.DowngradeEnabled && other > _burnVariableProvider.WixBundleVersion)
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
			// When there are several related bundles, the last one reported sets these values.
			_burnVariableProvider.WixBundleRelationType = e.RelationType;
			_installerModel.RelatedBundleId = e.ProductCode;
		}

		public virtual void DetectRelatedBundlePackage(object sender, DetectRelatedBundlePackageEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectRelatedBundlePackage)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
				$"PackageId = {e.PackageId} | PerMachine = {e.PerMachine} | ProductCode = {e.ProductCode} | RelationType = {e.RelationType} | " +
				"Version = " + e.Version);
		}

		public virtual void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectRelatedMsiPackage)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
				$"Operation = {e.Operation} | PackageId = {e.PackageId} | PerMachine = {e.PerMachine} | ProductCode = {e.ProductCode} | " +
				"UpgradeCode = " + e.UpgradeCode + " | Version = " + e.Version);
		}

		public virtual void DetectUpdate(object sender, DetectUpdateEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectUpdate)}(): Cancel = {e.Cancel} | Content = {e.Content} | ContentType = {e.ContentType} | " +
				$"Hash = {e.Hash} | HashAlgorithm = {e.HashAlgorithm} | HResult = {e.HResult} | Size = {e.Size} | StopProcessingUpdates = {e.StopProcessingUpdates} | " +
				"Summary = " + e.Summary + " | Title = " + e.Title + " | UpdateLocation = " + e.UpdateLocation + " | Version = " + e.Version);
		}

		public virtual void DetectUpdateBegin(object sender, DetectUpdateBeginEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectUpdateBegin)}(): Cancel = {e.Cancel} | HResult = {e.HResult} | " +
				$"Skip = {e.Skip} | UpdateLocation = {e.UpdateLocation}");
		}

		public virtual void DetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs e)
		{
			Logger.Instance.Log(LogLevel.Debug, $"{nameof(DetectUpdateComplete)}(): HResult = {e.HResult} | IgnoreError = {e.IgnoreError} | " +
				$"Status = {e.Status}");
		}
	}
}
