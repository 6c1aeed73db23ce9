using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;

using BRIVIRIO;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Context;
using BRIVIRIO.ReturnCodes;

namespace BRIVIRIO
{
    /// <summary>
    /// Wrapper for the pre install utility program.
    /// </summary>
    interface IPreInstallUtility
    {
        /// <summary>
        /// Run pre install utility program.
        /// </summary>
        /// <returns></returns>
        PreInstallUtilityReturnCodes Run();
    }

    /// <summary>
    /// Wrapper class for the pre install utility program.
    /// </summary>
    class PreInstallUtility : IPreInstallUtility
    {
        /// <summary>
        /// File system access.
        /// </summary>
        private readonly IFileSystem m_fileSystem;

        /// <summary>
        /// Registry key wrapper provider.
        /// </summary>
        private readonly IRegistryKeyWrapperProvider m_registryKeyWrapperProvider;

        /// <summary>
        /// Pre install utility settings
        /// </summary>
        private readonly BRIVIRIO.CmdParser.Data.PreInstallUtilityCommandData m_preInstallUtilityCommandData;

        /// <summary>
        /// Registry path to uninstall registry keys in 32-bit machines.
        /// </summary>
        internal const string REG_UNINSTALL_X86 = "SOFTWARE" + @"\" + "WOW6432Node" + @"\" + "Microsoft" + @"\" + "Windows" + @"\" + "CurrentVersion" + @"\" + "Uninstall";

        /// <summary>
        /// Registry path to uninstall registry keys in 64-bit machines.
        /// </summary>
        internal const string REG_UNINSTALL_X64 = "SOFTWARE" + @"\" + "Microsoft" + @"\" + "Windows" + @"\" + "CurrentVersion" + @"\" + "Uninstall";

        /// <summary>
        /// Registry value to determine if program can been uninstalled.
        /// </summary>
        internal const string REG_VALUE_NO_REMOVE = "NoRemove";

        /// <summary>
        /// Registry value to determine if program can be modified.
        /// </summary>
        internal const string REG_VALUE_NO_MODIFY = "NoModify";

        /// <summary>
        /// Registry value to determine if program is a system component.
        /// </summary>
        internal const string REG_VALUE_SYSTEM_COMPONENT = "SystemComponent";

        /// <summary>
        /// Processor architecture of type 32 bits.
        /// </summary>
        internal const int PROC_ARCH_X86 = 0;

        /// <summary>
        /// Processor architecture of type 64 bits.
        /// </summary>
        internal const int PROC_ARCH_X64 = 9;

        /// <summary>
        /// Bundle setup xml file
        /// </summary>
        internal const string BUNDLE_SETTINGS_FILE = "setup.xml";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preInstallUtilityContext">PreInstallUtility context</param>
        public PreInstallUtility(PreInstallUtilityContext preInstallUtilityContext)
        {
            // Context properties are read once here, so replacing them on the context after
            // construction has no effect on this instance.
            m_fileSystem = preInstallUtilityContext.FileSystem;
            m_registryKeyWrapperProvider = preInstallUtilityContext.RegistryKeyWrapperProvider;
            m_preInstallUtilityCommandData = preInstallUtilityContext.PreInstallUtilityCommandData;
        }

        /// <summary>
        /// Run Run PreInstallUtility program.
        /// </summary>
        /// <returns></returns>
        public virtual PreInstallUtilityReturnCodes Run()
        {
            Logger.Instance.Log(LogLevel.Debug, "Run()");

            PreInstallUtilityReturnCodes returnCode = PreInstallUtilityReturnCodes.Error;

            // Copy bundle setup.xml file to cache
            var bundleSetupPath = Path.Combine(m_preInstallUtilityCommandData.BundleDir, BUNDLE_SETTINGS_FILE);
            // The settings file is optional. When the bundle has no setup.xml, nothing is copied
            // and any copy already in the cache is left as it is.
            if (m_fileSystem.FileExists(bundleSetupPath))
            {
                var bundleCacheSetupPath = Path.Combine(m_preInstallUtilityCommandData.BundleCacheDir, BUNDLE_SETTINGS_FILE);
                // Overwrite is on, so running again replaces the cached copy instead of failing on
                // an existing file.
                m_fileSystem.FileCopy(bundleSetupPath, bundleCacheSetupPath, true);
            }

            // Copy extension inf files along with their catalog files to respective locations in cache
            if(m_preInstallUtilityCommandData.ExtensionInfFiles != null)
            {
                // Entries are paths relative to both the bundle and cache directories, so a
                // subfolder layout such as "drivers\x.inf" is mirrored in the cache.
                foreach (var extInfFile in m_preInstallUtilityCommandData.ExtensionInfFiles)
                {
                    var extInfSourceFile = Path.Combine(m_preInstallUtilityCommandData.BundleDir, extInfFile);
                    var extInfDestFile = Path.Combine(m_preInstallUtilityCommandData.BundleCacheDir, extInfFile);
                    // The destination folder is derived from the combined path, so nested
                    // subfolders of an entry are created as needed before the copy.
                    var extInfDestDir = Path.GetDirectoryName(extInfDestFile);
                    if (!m_fileSystem.DirectoryExists(extInfDestDir))
                    {
                        m_fileSystem.CreateDirectory(extInfDestDir);
                    }

                    // The catalog is assumed to sit next to its INF with the same base name, e.g.
                    // "drivers\x.inf" pairs with "drivers\x.cat".
                    var extInfCatSourceFile = Path.Combine(Path.GetDirectoryName(extInfSourceFile), Path.GetFileNameWithoutExtension(extInfSourceFile) + ".cat");
                    var extInfCatDestFile = Path.Combine(extInfDestDir, Path.GetFileNameWithoutExtension(extInfDestFile) + ".cat");

                    // Each INF and its catalog are copied one after the other. An exception on
                    // either stops the loop, and entries already copied stay in the cache.
                    m_fileSystem.FileCopy(extInfSourceFile, extInfDestFile, true);
                    m_fileSystem.FileCopy(extInfCatSourceFile, extInfCatDestFile, true);
                }
            }
            
            // Set DisplayInAppsOption for bundle in the registry
            if (m_preInstallUtilityCommandData.DisplayInAppsOption != DisplayInAppsOptions.None)
            {
                // With None, the uninstall entry is not opened at all, so the provider key and
                // architecture are only used for the other options.
                SetBundleRegistryHive();
            }

            returnCode = PreInstallUtilityReturnCodes.Success;
            return returnCode;
        }

        /// <summary>
        /// Get bundle hive and set DisplayInAppsOption in the registry
        /// </summary>
        private void SetBundleRegistryHive()
        {
            Logger.Instance.Log(LogLevel.Debug, "SetDisplayInAppsOption()");

            // Check Wow6432 & x64 entries
            IRegistryKeyWrapper bundleRegKeyWrapper;
            // The architecture value chooses which uninstall root is searched. 0 uses the
            // WOW6432Node view and 9 uses the native view. Any other value is rejected below.
            if (m_preInstallUtilityCommandData.BundleProcessorArchitecture == PROC_ARCH_X86)
            {
                // The key is opened writable but never created. A missing Uninstall root throws
                // instead of producing an empty entry.
                var uninstallRegKeyWrapper = m_registryKeyWrapperProvider.OpenLocalMachineSubKey(REG_UNINSTALL_X86, writable: true, createSubKeyIfNotExists: false);
                if (uninstallRegKeyWrapper.IsNull())
                {
                    throw new ArgumentNullException("registryKeyWrapper");
                }

                // The bundle entry must already exist under the uninstall root, so this step has
                // to run after the bundle registration is written.
                bundleRegKeyWrapper = uninstallRegKeyWrapper.OpenSubKey(m_preInstallUtilityCommandData.BundleProviderKey, writable: true, createSubKeyIfNotExists: false);
            }
            else if (m_preInstallUtilityCommandData.BundleProcessorArchitecture == PROC_ARCH_X64)
            {
                var uninstallRegKeyWrapper = m_registryKeyWrapperProvider.OpenLocalMachineSubKey(REG_UNINSTALL_X64, writable: true, createSubKeyIfNotExists: false);
                if (uninstallRegKeyWrapper.IsNull())
                {
                    throw new ArgumentNullException("registryKeyWrapper");
                }

                bundleRegKeyWrapper = uninstallRegKeyWrapper.OpenSubKey(m_preInstallUtilityCommandData.BundleProviderKey, writable: true, createSubKeyIfNotExists: false);
            }
            else
            {
                // This exception is caught in Main and turned into the Error exit code like any
                // other failure.
                throw new InvalidProgramException(String.Format("Unknown processor architecture: {0}", m_preInstallUtilityCommandData.BundleProcessorArchitecture));
            }

            // Bundle not found, throw exception
            if (bundleRegKeyWrapper.IsNull())
            {
                // A provider key with no matching entry ends the run with an exception. In that
                // case no DisplayInApps values are written.
                throw new ArgumentNullException("bundleRegKeyWrapper");
            }

            SetDisplayInAppsOption(bundleRegKeyWrapper);
        }

        /// <summary>
        /// Update bundle registry keys based on the desired DisplayInApps option
        /// </summary>
        /// <param name="bundleRegKeyWrapper"></param>
        private void SetDisplayInAppsOption(IRegistryKeyWrapper bundleRegKeyWrapper)
        {
            // NoRemove and NoModify are always 1. NotModifiable keeps the entry listed
            // (SystemComponent 0), and every other option reaching here hides it as well.
            var noRemove = 1;
            var noModify = noRemove;
            var isHidden = (m_preInstallUtilityCommandData.DisplayInAppsOption == DisplayInAppsOptions.NotModifiable) ? 0 : 1;

            // Values are written as DWORD, so existing values of another kind are replaced with
            // DWORD data.
            bundleRegKeyWrapper.SetValue(REG_VALUE_NO_REMOVE, noRemove, RegistryValueKind.DWord);
            bundleRegKeyWrapper.SetValue(REG_VALUE_NO_MODIFY, noModify, RegistryValueKind.DWord);
            bundleRegKeyWrapper.SetValue(REG_VALUE_SYSTEM_COMPONENT, isHidden, RegistryValueKind.DWord);
        }
    }
}
