/*
 * Typed access to engine variables: read-only properties return string, long, bool, Version or the
 * WiX Display and RelationType enums. Per-package custom values are read and written through
 * methods keyed by package id. WixBundleRelationType is the only property with a setter.
 */
using System;
using System.Collections.Generic;

using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.BurnVariables
{
    public interface IBurnVariableProvider
    {
        string CommonAppDataFolder { get; }

        long ProcessorArchitecture { get; }

        bool RebootPending { get; }

        string StartupDir { get; }

        long WixBundleAction { get; }

        bool WixBundleElevated { get; }

        bool WixBundleInstalled { get; }

        string WixBundleLastUsedSource { get; }

        string WixBundleLog { get; }

        string WixBundleName { get; }

        string WixBundleOriginalSource { get; }

        string WixBundleOriginalSourceFolder { get; }

        string WixBundleProviderKey { get; }

        RelationType WixBundleRelationType { get; set; }

        string WixBundleSourceProcessFolder { get; }

        string WixBundleSourceProcessPath { get; }

        Display WixBundleUILevel { get; }

        Version WixBundleVersion { get; }

        string WixBundleForcedRestartPackage { get; }

        bool UseBundleSettings { get; }

        bool DowngradeEnabled { get; }

        bool UninstallEnabled { get; }

        bool RepairDisabled { get; }

        string PackageCacheDir { get; }

        string BundleCacheDir { get; }

        /// <summary>
        /// Write-only: no matching getter for pre-install arguments is declared here.
        /// </summary>
        void SetPreInstallPackageInstallArguments(string packageId, string value);

        /// <summary>
        /// Custom per-package values come in get/set pairs that take the package id; the installed
        /// state is a bool, and the argument strings cover install, repair and uninstall.
        /// </summary>
        bool GetCustomPackageInstalled(string packageId);
        void SetCustomPackageInstalled(string packageId, bool value);

        string GetCustomPackageInstallArguments(string packageId);
        void SetCustomPackageInstallArguments(string packageId, string value);

        string GetCustomPackageRepairArguments(string packageId);
        void SetCustomPackageRepairArguments(string packageId, string value);

        string GetCustomPackageUninstallArguments(string packageId);
        void SetCustomPackageUninstallArguments(string packageId, string value);

        /// <summary>
        /// INF lookups: cache directory and cache id need only the package id, while hash, class
        /// GUID and version also take the INF file name, so these values can differ per INF file
        /// within one package.
        /// </summary>
        string GetInfPackageCacheDirectory(string packageId);

        string GetInfPackageCacheId(string packageId);

        string GetInfHash(string packageId, string infName);

        string GetInfClassGuid(string packageId, string infName);

        Version GetInfVersion(string packageId, string infName);

        /// <summary>
        /// MSIX lookups are keyed by both the package id and the MSIX file name.
        /// </summary>
        Version GetMsixVersion(string packageId, string msixFileName);
        /// <summary>
        /// Keyed the same way as GetMsixVersion.
        /// </summary>
        string GetMsixName(string packageId, string msixFileName);

        /// <summary>
        /// Takes whole name/value pairs, so several variables can be set in one call.
        /// </summary>
        void OverrideBurnVariables(KeyValuePair<string, string>[] variables);
    }
}
