/*
 * Exposes the Burn engine's variable store to the rest of the core as typed properties and
 * per-package get/set helpers. Nearly every read goes straight to `_engine` on each access.
 * StartupDir is the exception: it is computed once and kept in `_startupDir`. Flag properties
 * return true only when the variable exists and holds exactly 1, so a missing variable reads as
 * false. Per-package variables are named by joining a package id, sometimes a file name without
 * its extension, and a fixed suffix. The constructor writes a relation type to the engine, so the
 * engine must be usable as soon as the provider is built.
 */
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using BRIVIRIO.Core.BurnVariables.Context;
using BRIVIRIO.Core.CommandLine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.Core.BurnVariables
{
	/// <summary>
	/// Most members are virtual, so a derived class can change how a single variable is read or
	/// written. PackageCacheDir, BundleCacheDir and SetPreInstallPackageInstallArguments are not
	/// virtual.
	/// </summary>
	public class BurnVariableProvider : IBurnVariableProvider
	{
		// Burn Variables
		public const string Burn_CommonAppDataFolder = "CommonAppDataFolder";
		public const string Burn_ProcessorArchitecture = "ProcessorArchitecture";
		public const string Burn_ProductName = "ProductName";
		public const string Burn_RebootPending = "RebootPending";
		public const string Burn_WixBundleAction = "WixBundleAction";
		public const string Burn_WixBundleElevated = "WixBundleElevated";
		public const string Burn_WixBundleInstalled = "WixBundleInstalled";
		public const string Burn_WixBundleLastUsedSource = "WixBundleLastUsedSource";
		public const string Burn_WixBundleLastUsedSourceFolder = "WixBundleLastUsedSourceFolder";
		public const string Burn_WixBundleLog = "WixBundleLog";
		public const string Burn_WixBundleName = "WixBundleName";
		public const string Burn_WixBundleOriginalSource = "WixBundleOriginalSource";
		public const string Burn_WixBundleOriginalSourceFolder = "WixBundleOriginalSourceFolder";
		public const string Burn_WixBundleProviderKey = "WixBundleProviderKey";
		public const string Burn_WixBundleSourceProcessFolder = "WixBundleSourceProcessFolder";
		public const string Burn_WixBundleSourceProcessPath = "WixBundleSourceProcessPath";
		public const string Burn_WixBundleUILevel = "WixBundleUILevel";
		public const string Burn_WixBundleVersion = "WixBundleVersion";
		public const string Burn_WixBundleForcedRestartPackage = "WixBundleForcedRestartPackage";

		/// <summary>
		/// Appended directly to a package id, with no separator added. For example, "drv1" gives
		/// "drv1_InstallArguments".
		/// </summary>
		public const string InstallArgumentsSuffix = "_InstallArguments";
		public const string RepairArgumentsSuffix = "_RepairArguments";
		public const string UninstallArgumentsSuffix = "_UninstallArguments";

		/// <summary>
		/// Names of custom bundle variables. The first four are read as 0/1 flags;
		/// WixBundleRelationType is read and written as a number cast to RelationType.
		/// </summary>
		public const string CustomBurn_UseBundleSettings = "UseBundleSettings";
		public const string CustomBurn_DowngradeEnabled = "DowngradeEnabled";
		public const string CustomBurn_UninstallEnabled = "UninstallEnabled";
		public const string CustomBurn_RepairDisabled = "RepairDisabled";
		public const string CustomBurn_WixBundleRelationType = "WixBundleRelationType";

		/// <summary>
		/// Per-package INF names. The cache prefix goes before the id; the INF suffixes follow
		/// "{packageId}_{infName}" in the Inf getters, and _Installed and _CacheId follow the bare
		/// package id.
		/// </summary>
		public const string Inf_InstalledSuffix = "_Installed";
		public const string Inf_InstallConditionSuffix = "_InstallCondition";
		public const string Inf_PackageCachePrefix = "PnPInstaller_";
		public const string Inf_CacheIdSuffix = "_CacheId";
		public const string Inf_HashSuffix = "_Hash";
		public const string Inf_ClassGuidSuffix = "_ClassGuid";

		/// <summary>
		/// VersionSuffix is shared by GetInfVersion and GetMsixVersion; NameSuffix is used only by
		/// GetMsixName.
		/// </summary>
		public const string VersionSuffix = "_Version";
		public const string NameSuffix = "_Name";

		// read only
		protected readonly IEngine _engine;
		protected readonly IFileSystem _fileSystem;
		protected readonly IBootstrapperCommand _bootstrapperCommand;

		// r/w
		protected string _startupDir;

		public virtual string CommonAppDataFolder => _engine.GetVariableString(Burn_CommonAppDataFolder);
		public virtual long ProcessorArchitecture => _engine.GetVariableNumeric(Burn_ProcessorArchitecture);
		/// <summary>
		/// Same flag pattern as the other bool properties: the existence check comes first, so an
		/// absent variable is false without a numeric read, and any value other than 1 (for example
		/// 2) is also false.
		/// </summary>
		public virtual bool RebootPending =>
			_engine.ContainsVariable(Burn_RebootPending) &&
			_engine.GetVariableNumeric(Burn_RebootPending) == 1;
		/// <summary>
		/// Picks the folder the bundle is treated as started from, using the cache directory and
		/// the original source folder, and remembers the choice.
		/// </summary>
		public virtual string StartupDir
		{
			get
			{
				// Only a null cache triggers the computation, so a null result (for example an
				// unset original source folder) is recomputed and logged again on every read.
				if (_startupDir == null)
				{
					// Installed bundle: prefer its copy under the package cache.
					if (WixBundleInstalled == true)
					{
						if (_fileSystem.DirectoryExists(BundleCacheDir) == true)
						{
							_startupDir = BundleCacheDir;
						}
						else
						{
							// Fallback when the cache folder is missing; this may be null if the
							// engine has no such variable.
							_startupDir = WixBundleOriginalSourceFolder;
						}
					}
					else if ((WixBundleOriginalSourceFolder != null) &&
						(_fileSystem.DirectoryExists(WixBundleOriginalSourceFolder) == true))
					{
						// Not installed: use the launch folder only when the variable is set and
						// the directory really exists.
						_startupDir = WixBundleOriginalSourceFolder;
					}
					else
					{
						// Last resort, used without checking that it exists.
						_startupDir = BundleCacheDir;
					}

					// Logged once for each time the value is computed, not on every read.
					Logger.Instance.Log(LogLevel.L1_DEBUG_INFO,
						"_startupDir = " + _startupDir);
				}

				return _startupDir;
			}
		}
		public virtual long WixBundleAction => _engine.GetVariableNumeric(Burn_WixBundleAction);
		public virtual bool WixBundleElevated =>
			_engine.ContainsVariable(Burn_WixBundleElevated) &&
			_engine.GetVariableNumeric(Burn_WixBundleElevated) == 1;
		public virtual bool WixBundleInstalled =>
			_engine.ContainsVariable(Burn_WixBundleInstalled) &&
			_engine.GetVariableNumeric(Burn_WixBundleInstalled) == 1;
		public virtual string WixBundleLastUsedSource => _engine.GetVariableString(Burn_WixBundleLastUsedSource);
		public virtual string WixBundleLog => _engine.GetVariableString(Burn_WixBundleLog);
		public virtual string WixBundleName => _engine.GetVariableString(Burn_WixBundleName);
		/// <summary>
		/// Returns null for an absent variable instead of asking the engine for it. The three path
		/// properties and WixBundleForcedRestartPackage below follow the same pattern.
		/// </summary>
		public virtual string WixBundleOriginalSource
		{
			get
			{
				if (_engine.ContainsVariable(Burn_WixBundleOriginalSource) == false)
				{
					return null;
				}

				return _engine.GetVariableString(Burn_WixBundleOriginalSource);
			}
		}
		public virtual string WixBundleOriginalSourceFolder
		{
			get
			{
				if (_engine.ContainsVariable(Burn_WixBundleOriginalSourceFolder) == false)
				{
					return null;
				}

				return _engine.GetVariableString(Burn_WixBundleOriginalSourceFolder);
			}
		}
		public virtual string WixBundleProviderKey => _engine.GetVariableString(Burn_WixBundleProviderKey);
		public virtual string WixBundleSourceProcessFolder
		{
			get
			{
				if (_engine.ContainsVariable(Burn_WixBundleSourceProcessFolder) == false)
				{
					return null;
				}

				return _engine.GetVariableString(Burn_WixBundleSourceProcessFolder);
			}
		}
		public virtual string WixBundleSourceProcessPath
		{
			get
			{
				if (_engine.ContainsVariable(Burn_WixBundleSourceProcessPath) == false)
				{
					return null;
				}

				return _engine.GetVariableString(Burn_WixBundleSourceProcessPath);
			}
		}
		/// <summary>
		/// Plain numeric cast with no range check, so a number that Display does not define becomes
		/// an undefined enum value.
		/// </summary>
		public virtual Display WixBundleUILevel => (Display)_engine.GetVariableNumeric(Burn_WixBundleUILevel);
		/// <summary>
		/// The engine's version string is parsed by System.Version. A string that cannot be parsed
		/// throws.
		/// </summary>
		public virtual Version WixBundleVersion => new Version(_engine.GetVariableVersion(Burn_WixBundleVersion));
		public virtual string WixBundleForcedRestartPackage
		{
			get
			{
				if (_engine.ContainsVariable(Burn_WixBundleForcedRestartPackage) == false)
				{
					return null;
				}

				return _engine.GetVariableString(Burn_WixBundleForcedRestartPackage);
			}
		}

		public virtual bool UseBundleSettings =>
			_engine.ContainsVariable(CustomBurn_UseBundleSettings) &&
			_engine.GetVariableNumeric(CustomBurn_UseBundleSettings) == 1;
		public virtual bool DowngradeEnabled =>
			_engine.ContainsVariable(CustomBurn_DowngradeEnabled) &&
			_engine.GetVariableNumeric(CustomBurn_DowngradeEnabled) == 1;
		public virtual bool UninstallEnabled =>
			_engine.ContainsVariable(CustomBurn_UninstallEnabled) &&
			_engine.GetVariableNumeric(CustomBurn_UninstallEnabled) == 1;
		public virtual bool RepairDisabled =>
			_engine.ContainsVariable(CustomBurn_RepairDisabled) &&
			_engine.GetVariableNumeric(CustomBurn_RepairDisabled) == 1;

		/// <summary>
		/// Backed entirely by the engine variable, with no local copy, so a value set here is
		/// visible to anything else that reads the variable.
		/// </summary>
		public virtual RelationType WixBundleRelationType
		{
			get => (RelationType)_engine.GetVariableNumeric(CustomBurn_WixBundleRelationType);
			set => _engine.SetVariableNumeric(CustomBurn_WixBundleRelationType, (long)value);
		}

		internal const string PACKAGE_CACHE = "Package Cache";

		public string PackageCacheDir
		{
			get
			{
				// For example, CommonAppDataFolder "C:\ProgramData" gives "C:\ProgramData\Package
				// Cache".
				return Path.Combine(CommonAppDataFolder, PACKAGE_CACHE);
			}
		}

		public string BundleCacheDir
		{
			get
			{
				// Adds the provider key as a subfolder, for example "C:\ProgramData\Package
				// Cache\{key}". Path.Combine throws if either part is null.
				return Path.Combine(PackageCacheDir, WixBundleProviderKey);
			}
		}

		//-------
		// Installer related functions
		//-------

		public void SetPreInstallPackageInstallArguments(string packageId, string value)
		{
			string variableName;

			// Writes the same "{packageId}_InstallArguments" variable as
			// SetCustomPackageInstallArguments. The false argument stores the value as a plain,
			// unformatted string.
			variableName = $"{packageId}{InstallArgumentsSuffix}";
			_engine.SetVariableString(variableName, value, false);
		}

		public virtual bool GetCustomPackageInstalled(string packageId)
		{
			string variableName;
			bool installed;

			variableName = $"{packageId}{Inf_InstalledSuffix}";
			// A package with no "{packageId}_Installed" variable counts as not installed.
			installed =  _engine.ContainsVariable(variableName) &&
				_engine.GetVariableNumeric(variableName) == 1;

			return installed;
		}

		public virtual void SetCustomPackageInstalled(string packageId, bool value)
		{
			string variableName;

			variableName = $"{packageId}{Inf_InstalledSuffix}";
			// Stores 1 or 0, so a following GetCustomPackageInstalled returns the same bool.
			_engine.SetVariableNumeric(variableName, value ? 1 : 0);
		}

		public virtual string GetCustomPackageInstallArguments(string packageId)
		{
			string variableName;

			variableName = $"{packageId}{InstallArgumentsSuffix}";
			return _engine.GetVariableString(variableName);
		}

		public virtual void SetCustomPackageInstallArguments(string packageId, string value)
		{
			string variableName;

			variableName = $"{packageId}{InstallArgumentsSuffix}";
			_engine.SetVariableString(variableName, value, false);
		}

		public virtual string GetCustomPackageRepairArguments(string packageId)
		{
			string variableName;

			// Repair and uninstall arguments use the same naming as install, differing only in
			// suffix.
			variableName = $"{packageId}{RepairArgumentsSuffix}";
			return _engine.GetVariableString(variableName);
		}

		public virtual void SetCustomPackageRepairArguments(string packageId, string value)
		{
			string variableName;

			variableName = $"{packageId}{RepairArgumentsSuffix}";
			_engine.SetVariableString(variableName, value, false);
		}

		public virtual string GetCustomPackageUninstallArguments(string packageId)
		{
			string variableName;

			variableName = $"{packageId}{UninstallArgumentsSuffix}";
			return _engine.GetVariableString(variableName);
		}

		public virtual void SetCustomPackageUninstallArguments(string packageId, string value)
		{
			string variableName;

			variableName = $"{packageId}{UninstallArgumentsSuffix}";
			_engine.SetVariableString(variableName, value, false);
		}

		public virtual string GetInfPackageCacheDirectory(string packageId)
		{
			return $"{Inf_PackageCachePrefix}{packageId}_{WixBundleVersion}";
		}

		public virtual string GetInfPackageCacheId(string packageId)
		{
			string variableName;

			// Uses the bare package id, unlike the hash, class GUID and version lookups, which add
			// the INF name.
			variableName = $"{packageId}{Inf_CacheIdSuffix}";
			return _engine.GetVariableString(variableName);
		}

		public virtual string GetInfHash(string packageId, string infName)
		{
			string variableName;
			string justTheName;

			// Strips the directory and the last extension, so ("drv1", "C:\x\foo.inf") looks up
			// "drv1_foo_Hash".
			justTheName = Path.GetFileNameWithoutExtension(infName);

			variableName = $"{packageId}_{justTheName}{Inf_HashSuffix}";
			return _engine.GetVariableString(variableName);
		}

		public virtual string GetInfClassGuid(string packageId, string infName)
		{
			string variableName;
			string justTheName;

			justTheName = Path.GetFileNameWithoutExtension(infName);

			variableName = $"{packageId}_{justTheName}{Inf_ClassGuidSuffix}";
			return _engine.GetVariableString(variableName);
		}

		public virtual Version GetInfVersion(string packageId, string infName)
		{
			string variableName;
			string justTheName;
			Version version;

			justTheName = Path.GetFileNameWithoutExtension(infName);

			variableName = $"{packageId}_{justTheName}{VersionSuffix}";
			// Parsed as in WixBundleVersion; an unparseable value throws.
			version = new Version(_engine.GetVariableVersion(variableName));

			return version;
		}

		public virtual void OverrideBurnVariables(KeyValuePair<string, string>[] variables)
		{
			// Written in array order as plain strings, so a later duplicate key overwrites an
			// earlier one. A null array throws when enumerated.
			foreach (var pair in variables)
			{
				_engine.SetVariableString(pair.Key, pair.Value, false);
			}
		}

		public virtual Version GetMsixVersion(string packageId, string msixFileName)
		{
			string variableName;
			string justTheName;
			Version version;

			justTheName = Path.GetFileNameWithoutExtension(msixFileName);

			// Builds the same "{packageId}_{name}_Version" name as GetInfVersion, so an INF and an
			// MSIX with the same base name in one package read the same variable.
			variableName = $"{packageId}_{justTheName}{VersionSuffix}";
			version = new Version(_engine.GetVariableVersion(variableName));

			return version;
		}

		public virtual string GetMsixName(string packageId, string msixFileName)
		{
			string variableName;
			string justTheName;
			string name;

			justTheName = Path.GetFileNameWithoutExtension(msixFileName);

			// For example, ("app", "App.msix") reads "app_App_Name".
			variableName = $"{packageId}_{justTheName}{NameSuffix}";
			name = _engine.GetVariableString(variableName);
			return name;
		}

		// Constructor
		public BurnVariableProvider(BurnVariableProviderContext burnVariableProviderContext)
		{
			// Takes the dependencies from the context; a null Engine makes the relation-type write
			// below throw.
			_engine = burnVariableProviderContext.Engine;
			_fileSystem = burnVariableProviderContext.FileSystem;
			_bootstrapperCommand = burnVariableProviderContext.BootstrapperCommand;

			_startupDir = null;

			// Writes None into the engine at construction, replacing any earlier value of that
			// variable.
			WixBundleRelationType = RelationType.None;
		}
	}
}
