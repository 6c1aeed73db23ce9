/*
 * Copies driver INF files with their matching CAT files, then other listed files, from the bundle
 * directory into the bundle cache directory. It may then set uninstall registry values that show
 * or hide the bundle. Run walks the lists in order, creates target folders as needed and skips any
 * file already present at the target. A failed copy logs the error and returns Error at once,
 * leaving earlier copies in place and skipping all later steps. The registry step runs only when
 * the display option is not Default: it opens the uninstall key for the bundle's architecture,
 * then the provider's subkey, and writes three DWORD values.
 */
using System;
using System.IO;
using CommonUtils;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.PreInstallUtility.Context;
using BRIVIRIO.PreInstallUtility.CmdParser.Data;
using BRIVIRIO.PreInstallUtility.ReturnCodes;

namespace BRIVIRIO.PreInstallUtility
{
    public interface IPreInstallUtility
    {
        PreInstallUtilityReturnCode Run();
    }

    /// <summary>
    /// Run is virtual, so a subclass can replace the whole action sequence while keeping the
    /// constructor's field setup.
    /// </summary>
    public class PreInstallUtility: IPreInstallUtility
    {
        // Registry x86 uninstall string
        internal const string REG_UNINSTALL_X86 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        // Registry x64 uninstall string
        internal const string REG_UNINSTALL_X64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        // Registry value for "NoRemove"
        internal const string REG_VALUE_NO_REMOVE = "NoRemove";

        // Registry value for "NoModify"
        internal const string REG_VALUE_NO_MODIFY = "NoModify";

        // Registry value for "SystemComponent"
        internal const string REG_VALUE_SYSTEM_COMPONENT = "SystemComponent";

        // Value for x86 processor architecture
        internal const int PROC_ARCH_X86 = 0;

        // Value for x64 processor architecture
        internal const int PROC_ARCH_X64 = 9;

        //
        // Private variables
        //
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Opens keys under the local machine hive; only SetBundleRegistryHive uses it.
        /// </summary>
        private readonly IRegistryKeyWrapperProvider _registryKeyWrapperProvider;        
        /// <summary>
        /// Supplies the directories, file lists, architecture, provider key and display option that
        /// Run and the registry helpers read.
        /// </summary>
        readonly PreInstallUtilityCommandData _preInstallUtilityCommandData;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preInstallUtilityContext">The context must have the values: FileSystem, RegistryKeyWrapperProvider and PreInstallUtilityCommandData</param>
        public PreInstallUtility(PreInstallUtilityContext preInstallUtilityContext)
        {
            // Values are read from the context once here, so reassigning the context's properties
            // later does not affect this instance.
            _fileSystem = preInstallUtilityContext.FileSystem;
            _registryKeyWrapperProvider = preInstallUtilityContext.RegistryKeyWrapperProvider;            
            _preInstallUtilityCommandData = preInstallUtilityContext.PreInstallUtilityCommandData;
        }

        /// <summary>
        /// Run
        /// </summary>
        public virtual PreInstallUtilityReturnCode Run()
        {
            Logger.Instance.Log(LogLevel.Info, "Run() started");

            Logger.Instance.Log(LogLevel.Info, "Current Directory: " + Directory.GetCurrentDirectory());

            // Starts as Error and becomes Success only after every copy and the optional registry
            // step have finished; the early returns below never reach that assignment.
            var retVal = PreInstallUtilityReturnCode.Error;                        

            // Copy extension inf files to BRIVIRIO cache directory
            if (_preInstallUtilityCommandData.ExtensionInfFiles != null)
            {
                // Each entry is a path relative to both BundleDir and BundleCacheDir, so its
                // subfolders are recreated under the cache. Example: entry drivers\a.inf with
                // bundle dir B and cache dir C copies B\drivers\a.inf to C\drivers\a.inf.
                foreach (var extensionInfFile in _preInstallUtilityCommandData.ExtensionInfFiles)
                {
                    Logger.Instance.Log(LogLevel.Debug, "Processing ExtensionInfFile: " + extensionInfFile);

                    // If an entry is itself rooted, Path.Combine returns it unchanged, so source
                    // and target become the same path and the existence check below skips the
                    // copy.
                    var infSourcePath = Path.Combine(_preInstallUtilityCommandData.BundleDir, extensionInfFile);
                    var infTargetPath = Path.Combine(_preInstallUtilityCommandData.BundleCacheDir, extensionInfFile);

                    Logger.Instance.Log(LogLevel.Debug, "INF Source: " + infSourcePath + ", Target: " + infTargetPath);

                    // The entry's folder is created under the cache before any copy, so nested
                    // subfolders exist when the INF and CAT are written.
                    var targetDir = Path.GetDirectoryName(infTargetPath);
                    if (!_fileSystem.DirectoryExists(targetDir))
                    {
                        Logger.Instance.Log(LogLevel.Debug, "Creating directory: " + targetDir);
                        _fileSystem.CreateDirectory(targetDir);
                    }

                    // Determine CAT file paths.
                    var catSourcePath = Path.Combine(Path.GetDirectoryName(infSourcePath),
                        Path.GetFileNameWithoutExtension(infSourcePath) + ".cat");
                    // The CAT file sits in the same folder as its INF and shares its base name.
                    // Only the last extension is replaced: drivers\x.y.inf gives drivers\x.y.cat
                    // on both source and target sides.
                    var catTargetPath = Path.Combine(targetDir,
                        Path.GetFileNameWithoutExtension(infTargetPath) + ".cat");

                    Logger.Instance.Log(LogLevel.Debug, "CAT Source: " + catSourcePath + ", Target: " + catTargetPath);

                    // Copy INF file.
                    Logger.Instance.Log(LogLevel.Debug, string.Format("INF Source Exists: {0}", _fileSystem.FileExists(infSourcePath)));
                    // The existence result logged above is only for diagnosis; the copy is still
                    // attempted, and a failing copy lands in the catch below.
                    try
                    {
                        // An INF already in the cache is kept as it is and not compared with the
                        // source, so a repeated run skips it.
                        if (!_fileSystem.FileExists(infTargetPath))
                        {
                            Logger.Instance.Log(LogLevel.Debug, "Copying INF: " + infSourcePath + " -> " + infTargetPath);
                            _fileSystem.FileCopy(infSourcePath, infTargetPath, false);
                            Logger.Instance.Log(LogLevel.Debug, "Copy INF succeeded: " + infSourcePath + " -> " + infTargetPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(LogLevel.Error, $"Failed to copy INF: {infSourcePath} -> {infTargetPath}: {ex}");
                        // Returning here skips the rest of the INF list, all extra files and the
                        // registry step; files copied before this one stay in the cache.
                        return PreInstallUtilityReturnCode.Error;
                    }

                    // Copy CAT file
                    Logger.Instance.Log(LogLevel.Debug, string.Format("CAT Source Exists: {0}", _fileSystem.FileExists(catSourcePath)));
                    // The CAT has its own try block after the INF, so a CAT failure returns Error
                    // even though the INF was already copied and is kept.
                    try
                    {
                        // Checked separately from the INF: an INF already cached does not stop a
                        // missing CAT from being copied.
                        if (!_fileSystem.FileExists(catTargetPath))
                        {
                            Logger.Instance.Log(LogLevel.Debug, "Copying CAT: " + catSourcePath + " -> " + catTargetPath);
                            _fileSystem.FileCopy(catSourcePath, catTargetPath, false);
                            Logger.Instance.Log(LogLevel.Debug, "Copy CAT succeeded: " + catSourcePath + " -> " + catTargetPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(LogLevel.Error, $"Failed to copy CAT: {catSourcePath} -> {catTargetPath}: {ex}");
                        return PreInstallUtilityReturnCode.Error;
                    }
                }
            }

            // Copy extension extra files to BRIVIRIO cache directory
            if (_preInstallUtilityCommandData.ExtraFiles != null)
            {
                // Handled like the INF list but with no companion file; reached only after every
                // INF and CAT copy succeeded.
                foreach (var extraFile in _preInstallUtilityCommandData.ExtraFiles)
                {
                    Logger.Instance.Log(LogLevel.Debug, "Processing ExtraFile: " + extraFile);

                    var extraSourcePath = Path.Combine(_preInstallUtilityCommandData.BundleDir, extraFile);
                    var extraTargetPath = Path.Combine(_preInstallUtilityCommandData.BundleCacheDir, extraFile);

                    Logger.Instance.Log(LogLevel.Debug, "Extra Source: " + extraSourcePath + ", Target: " + extraTargetPath);

                    var targetDir = Path.GetDirectoryName(extraTargetPath);
                    if (!_fileSystem.DirectoryExists(targetDir))
                    {
                        Logger.Instance.Log(LogLevel.Debug, "Creating directory: " + targetDir);
                        _fileSystem.CreateDirectory(targetDir);
                    }

                    // Copy extra file
                    Logger.Instance.Log(LogLevel.Debug, string.Format("Extra Source Exists: {0}", _fileSystem.FileExists(extraSourcePath)));
                    try
                    {
                        // An existing target is left untouched, as with INF files.
                        if (!_fileSystem.FileExists(extraTargetPath))
                        {
                            Logger.Instance.Log(LogLevel.Debug, "Copying extra file: " + extraSourcePath + " -> " + extraTargetPath);
                            _fileSystem.FileCopy(extraSourcePath, extraTargetPath, false);
                            Logger.Instance.Log(LogLevel.Debug, "Copy extra file succeeded: " + extraSourcePath + " -> " + extraTargetPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(LogLevel.Error, $"Failed to copy extra file: {extraSourcePath} -> {extraTargetPath}: {ex}");
                        // Returns before the registry step; extra files copied earlier remain in
                        // the cache.
                        return PreInstallUtilityReturnCode.Error;
                    }
                }
            }

            // Set bundle setup hidden/unisntall for BRIVIRIO bundle providers
            if (_preInstallUtilityCommandData.DisplayInAppsOption != DisplayInAppsOptions.Default)
            {
                Logger.Instance.Log(LogLevel.Debug, string.Format("DisplayInAppsOption: {0}", _preInstallUtilityCommandData.DisplayInAppsOption));

                // Default leaves the registry untouched. Any other option gets here, and
                // exceptions from this call are not caught in Run, so they reach its caller
                // without a return code.
                SetBundleRegistryHive();
            }

            retVal = PreInstallUtilityReturnCode.Success;

            Logger.Instance.Log(LogLevel.Info, "Run() finished");
            // The code is logged by name and number, e.g. "Success (0)".
            Logger.Instance.Log(LogLevel.Info, string.Format("Returning: {0} ({1})", retVal, (int)retVal));
            return retVal;
        }

        /// <summary>
        /// This function will set the bundle registry hidden/uninstall values.
        /// </summary>
        private void SetBundleRegistryHive()
        {

            Logger.Instance.Log(LogLevel.Info, "SetDisplayInAppsOption()");

            // Declared outside the try so the finally can dispose the bundle's subkey. The parent
            // uninstall key is closed at the end of its using block, while this subkey stays open
            // until the finally.
            IRegistryKeyWrapper bundleRegKeyWrapper = null;

            try
            {

                // Architecture 0 selects the WOW6432Node uninstall key and 9 the native one; both
                // are opened writable.
                if (_preInstallUtilityCommandData.BundleProcessorArchitecture == PROC_ARCH_X86)
                {

                    using (var registryKeyWrapper = _registryKeyWrapperProvider.OpenLocalMachineSubKey(REG_UNINSTALL_X86, true))
                    {
                        // When IsNull reports that the uninstall key could not be opened, an
                        // ArgumentNullException ends the step before any subkey is touched.
                        if (registryKeyWrapper.IsNull())
                        {
                            throw new ArgumentNullException("registryKeyWrapper");
                        }

                        // The provider key names the bundle's entry under the uninstall key; it is
                        // opened writable because SetDisplayInAppsOption writes values to it.
                        bundleRegKeyWrapper = registryKeyWrapper.OpenSubKey(_preInstallUtilityCommandData.BundleProviderKey, true);
                    }

                }
                else if (_preInstallUtilityCommandData.BundleProcessorArchitecture == PROC_ARCH_X64)
                {

                    using (var registryKeyWrapper = _registryKeyWrapperProvider.OpenLocalMachineSubKey(REG_UNINSTALL_X64, true))
                    {
                        if (registryKeyWrapper.IsNull())
                        {
                            throw new ArgumentNullException("registryKeyWrapper");
                        }

                        bundleRegKeyWrapper = registryKeyWrapper.OpenSubKey(_preInstallUtilityCommandData.BundleProviderKey, true);
                    }
                }
                else
                {

                    // Any other architecture value, e.g. 5, throws before any key is opened, so
                    // nothing is written.
                    throw new InvalidProgramException(string.Format("Unknown processor architecture: {0}", _preInstallUtilityCommandData.BundleProcessorArchitecture));

                }

                // Reached when the provider's entry does not exist under the chosen uninstall key;
                // no value is written then.
                if (bundleRegKeyWrapper.IsNull())
                {
                    throw new ArgumentNullException("bundleRegKeyWrapper");
                }

                SetDisplayInAppsOption(bundleRegKeyWrapper);
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace; the exception leaves Run after the
                // finally has run.
                throw;
            }
            finally
            {
                // The null-conditional call covers paths where no subkey was ever assigned, such
                // as an unknown architecture or a failed parent open.
                bundleRegKeyWrapper?.Dispose();
            }
        }

        /// <summary>
        /// Set bundle registry hidden/uninstall values.
        ///
        /// NoRemove - 0 means the uninstall button will be available, anything else hides the button
        /// NoModify - 0 means the modify/repair button will be available, anything else hides the button
        /// SystemComponent - Removes the app from the Add and remove programs list if nonzero,
        /// this needs to be set to 1 to hide the bundle
        /// SystemComponent is NOT Microsoft documented, but it seems to work
        ///
        /// https://docs.microsoft.com/en-us/windows/win32/msi/uninstall-registry-key
        ///
        /// </summary>
        /// <param name="bundleRegKeyWrapper"></param>
        private void SetDisplayInAppsOption(IRegistryKeyWrapper bundleRegKeyWrapper)
        {

            // All three values are always written together with the same number, so an entry ends
            // up either fully shown or fully hidden.
            int noRemove, noModify, systemComponent;

            // Run never calls this for Default, so every option other than Show takes the hiding
            // branch below.
            if (_preInstallUtilityCommandData.DisplayInAppsOption == DisplayInAppsOptions.Show)
            {
                // Display the bundle

                noRemove = 0;
                noModify = 0;
                systemComponent = 0;
            }
            else
            {
                // Hide the bundle

                noRemove = 1;
                noModify = 1;
                systemComponent = 1;
            }

            // Set "NoRemove" value
            bundleRegKeyWrapper.SetValue(REG_VALUE_NO_REMOVE, noRemove, Microsoft.Win32.RegistryValueKind.DWord);

            // Set "NoModify" value
            bundleRegKeyWrapper.SetValue(REG_VALUE_NO_MODIFY, noModify, Microsoft.Win32.RegistryValueKind.DWord);

            // Set "SystemComponent" value
            bundleRegKeyWrapper.SetValue(REG_VALUE_SYSTEM_COMPONENT, systemComponent, Microsoft.Win32.RegistryValueKind.DWord);
        }
    }
}
