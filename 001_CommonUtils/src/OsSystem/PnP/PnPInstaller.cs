/*
 * Installs and removes INF driver packages by running pnputil, one INF at a time. Each public
 * operation first sends its entries through ForEachInf, which turns files, folders and ZIPs into a
 * flat list of INF paths. It then passes that list to RunAll, where RunPnPUtil maps each pnputil
 * exit code to Success, SuccessRestartRequired or Failed. UninstallInfs finds each package's
 * published name through IPnPDevice. UninstallRelatedInfs instead parses the /enum-drivers listing
 * and deletes every published driver whose original file name and class GUID match an input INF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsSystem.PnP.Context;
using CommonUtils.OsSystem.PnP.ReturnCodes;

namespace CommonUtils.OsSystem.PnP
{
    /// <summary>
    /// Installs and removes INF driver packages through pnputil.
    /// </summary>
    public class PnPInstaller : IPnPInstaller
    {
        private const string INF_SEARCH_PATTERN = "*.inf";
        private const string ZIP_EXTENSION = ".zip";
        /// <summary>
        /// ZIPs are extracted under the temp path in this folder, inside a subfolder named by a
        /// fresh GUID, so repeated or parallel calls never share a folder.
        /// </summary>
        private const string TEMP_FOLDER = "PnPInstaller";
        private const string ENUM_DRIVERS = "/enum-drivers";
        private const string SCAN_DEVICES = "/scan-devices";
        /// <summary>
        /// These field labels are compared, ignoring case, with the text before the first colon of
        /// each /enum-drivers line.
        /// </summary>
        private const string PUBLISHED_NAME_FIELD = "Published Name";
        private const string ORIGINAL_NAME_FIELD = "Original Name";
        private const string CLASS_GUID_FIELD = "Class GUID";

        private const int ERROR_SUCCESS = 0;
        /// <summary>
        /// pnputil /add-driver /install ends with this code when the package was added to the
        /// store but no device took it.
        /// </summary>
        private const int ERROR_NO_MORE_ITEMS = 259;
        /// <summary>
        /// RunAll keeps this as the overall result unless a later step fails.
        /// </summary>
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

        private readonly IFileSystem m_fileSystem;
        private readonly IPnPDevice m_pnpDevice;
        /// <summary>
        /// Created here rather than taken from the context, so ZIP extraction always goes through
        /// this concrete wrapper.
        /// </summary>
        private readonly ZipFileWrapper m_zipFileWrapper = new ZipFileWrapper();

        public PnPInstaller(PnPInstallerContext pnpInstallerContext)
        {
            m_fileSystem = pnpInstallerContext.FileSystem;
            m_pnpDevice = pnpInstallerContext.PnPDevice;
        }

        public virtual PnPInstallerReturnCodes InstallInfs(List<string> infFiles)
        {
            Logger.Instance.Log(LogLevel.Verbose, nameof(InstallInfs) + "()");
            // The path is quoted so that paths with spaces reach pnputil as one argument. For
            // example, three INFs returning 0, 3010 and 0 give SuccessRestartRequired, while a
            // failure on the second INF stops the run before the third.
            return ForEachInf(infFiles, infs => RunAll(infs, inf => RunPnPUtil($"/add-driver \"{inf}\" /install")));
        }

        public virtual PnPInstallerReturnCodes UninstallInfs(List<string> infFiles)
        {
            Logger.Instance.Log(LogLevel.Verbose, nameof(UninstallInfs) + "()");
            return ForEachInf(infFiles, infs => RunAll(infs, inf =>
            {
                // The published name is looked up from the class GUID in the INF's Version section
                // together with InfFile.GetHash of the INF.
                string publishedInf = m_pnpDevice.GetPublishedInfName(InfFile.GetVersionValue(inf, InfFile.CLASS_GUID_KEY), InfFile.GetHash(inf));
                if (string.IsNullOrEmpty(publishedInf))
                {
                    Logger.Instance.Log(LogLevel.Info, $"{inf} is not published, nothing to uninstall");
                    // An INF that was never published counts as success, so removing something
                    // absent does not fail the whole run.
                    return PnPInstallerReturnCodes.Success;
                }

                return DeletePublishedInf(publishedInf);
            }));
        }

        /// <summary>
        /// Matches on original file name and class GUID rather than on the hash, so a published
        /// driver built from a different revision of a same-named INF is deleted as well.
        /// </summary>
        public virtual PnPInstallerReturnCodes UninstallRelatedInfs(List<string> infFiles)
        {
            Logger.Instance.Log(LogLevel.Verbose, nameof(UninstallRelatedInfs) + "()");
            return ForEachInf(infFiles, infs =>
            {
                // The driver list is read once per call, and a failure here stops the call before
                // anything is deleted.
                int exitCode = PnPUtil.Run(ENUM_DRIVERS, out string output);
                if (exitCode != ERROR_SUCCESS)
                {
                    Logger.Instance.Log(LogLevel.Error, $"Failed to list published drivers, pnputil exit code: {exitCode}");
                    return PnPInstallerReturnCodes.Failed;
                }

                // Each INF is read once, not once for every published driver.
                var infKeys = infs.Select(inf => new { Name = Path.GetFileName(inf), ClassGuid = InfFile.GetVersionValue(inf, InfFile.CLASS_GUID_KEY) }).ToList();
                // Path.GetFileName drops the folder, so a full input path compares against the
                // bare name in the Original Name field. Both fields must match.
                var related = GetPublishedDrivers(output).Where(driver => infKeys.Any(key =>
                    string.Equals(driver.OriginalName, key.Name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(driver.ClassGuid, key.ClassGuid, StringComparison.OrdinalIgnoreCase)));
                // Deletion follows the order of the listing. When nothing matches, the sequence is
                // empty and the result is Success.
                return RunAll(related.Select(driver => driver.PublishedName), DeletePublishedInf);
            });
        }

        public virtual PnPInstallerReturnCodes RefreshDevices()
        {
            Logger.Instance.Log(LogLevel.Verbose, nameof(RefreshDevices) + "()");
            // Asks pnputil to rescan devices. The result goes through the same exit-code mapping
            // as the other commands.
            return RunPnPUtil(SCAN_DEVICES);
        }

        private PnPInstallerReturnCodes DeletePublishedInf(string publishedInf)
        {
            // The /uninstall switch is added to the delete, which names the package by its
            // published name.
            return RunPnPUtil($"/delete-driver {publishedInf} /uninstall");
        }

        /// <summary>
        /// Runs the step for each item; stops at the first failure, and reports a restart when any
        /// step asked for one.
        /// </summary>
        private static PnPInstallerReturnCodes RunAll(IEnumerable<string> items, Func<string, PnPInstallerReturnCodes> step)
        {
            // With no items the loop never runs, so an empty input returns Success.
            var returnCode = PnPInstallerReturnCodes.Success;
            foreach (string item in items)
            {
                PnPInstallerReturnCodes stepReturnCode = step(item);
                if (stepReturnCode == PnPInstallerReturnCodes.Failed)
                {
                    Logger.Instance.Log(LogLevel.Error, $"Failed on {item}");
                    // Later items are not run, and steps that already succeeded are not undone.
                    return stepReturnCode;
                }

                if (stepReturnCode == PnPInstallerReturnCodes.SuccessRestartRequired)
                {
                    // Once a step asks for a restart, the flag stays set; a later Success does not
                    // clear it.
                    returnCode = stepReturnCode;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Expands the entries into INF paths (a folder or ZIP gives every INF inside it, with
        /// subfolders) and runs the action on them; ZIPs are extracted to a temporary folder that is
        /// deleted afterwards. A missing entry, or one without INFs, fails before any action.
        /// </summary>
        private PnPInstallerReturnCodes ForEachInf(List<string> entries, Func<List<string>, PnPInstallerReturnCodes> action)
        {
            var infs = new List<string>();
            var tempFolders = new List<string>();
            try
            {
                foreach (string entry in entries)
                {
                    string[] found;
                    // A ZIP is recognised by its extension, compared ignoring case. Any other
                    // existing file is passed on as it is, whatever its extension.
                    if (m_fileSystem.FileExists(entry) && string.Equals(Path.GetExtension(entry), ZIP_EXTENSION, StringComparison.OrdinalIgnoreCase))
                    {
                        string tempFolder = Path.Combine(Path.GetTempPath(), TEMP_FOLDER, Guid.NewGuid().ToString("N"));
                        // The folder is recorded before extraction, so a partly written folder
                        // from a failed extraction is still removed in the finally block.
                        tempFolders.Add(tempFolder);
                        m_zipFileWrapper.ExtractToDirectory(entry, tempFolder);
                        found = m_fileSystem.GetFiles(tempFolder, INF_SEARCH_PATTERN, true);
                    }
                    else if (m_fileSystem.FileExists(entry))
                    {
                        found = new[] { entry };
                    }
                    else if (m_fileSystem.DirectoryExists(entry))
                    {
                        found = m_fileSystem.GetFiles(entry, INF_SEARCH_PATTERN, true);
                    }
                    else
                    {
                        Logger.Instance.Log(LogLevel.Error, $"INF file, folder or ZIP not found: {entry}");
                        // The action is never called here, yet the finally block still removes
                        // ZIPs extracted for earlier entries.
                        return PnPInstallerReturnCodes.Failed;
                    }

                    // An empty folder or ZIP fails the whole call, even when other entries hold
                    // INFs.
                    if (found.Length == 0)
                    {
                        Logger.Instance.Log(LogLevel.Error, $"No INF file found in {entry}");
                        return PnPInstallerReturnCodes.Failed;
                    }

                    infs.AddRange(found);
                }

                // The action receives every INF at once. Duplicates are kept, so an INF listed
                // twice is processed twice.
                return action(infs);
            }
            finally
            {
                // Only folders that actually exist are deleted, so an extraction that never
                // created its folder is skipped.
                foreach (string tempFolder in tempFolders.Where(m_fileSystem.DirectoryExists))
                {
                    m_fileSystem.DeleteDirectory(tempFolder);
                }
            }
        }

        private static PnPInstallerReturnCodes RunPnPUtil(string arguments)
        {
            // The output is discarded. Codes 0 and 259 count as success, and 3010 asks for a
            // restart.
            switch (PnPUtil.Run(arguments, out _))
            {
                case ERROR_SUCCESS:
                case ERROR_NO_MORE_ITEMS:
                    return PnPInstallerReturnCodes.Success;
                case ERROR_SUCCESS_REBOOT_REQUIRED:
                    return PnPInstallerReturnCodes.SuccessRestartRequired;
                // Any other code, negative ones included, is reported as a failure.
                default:
                    return PnPInstallerReturnCodes.Failed;
            }
        }

        /// <summary>
        /// Reads the records of pnputil /enum-drivers; each record starts with its published name.
        /// </summary>
        private static List<PublishedDriver> GetPublishedDrivers(string enumDriversOutput)
        {
            var drivers = new List<PublishedDriver>();
            // Splitting on '\n' leaves a trailing '\r' on each line, which the Trim inside
            // GetFieldValue removes.
            foreach (string line in enumDriversOutput.Split('\n'))
            {
                string value;
                // Each Published Name line starts a new record. The Original Name and Class GUID
                // lines that follow fill in the latest record, and lines before the first record
                // are ignored.
                if ((value = PnPUtil.GetFieldValue(line, PUBLISHED_NAME_FIELD)) != null)
                {
                    drivers.Add(new PublishedDriver { PublishedName = value });
                }
                else if (drivers.Count > 0 && (value = PnPUtil.GetFieldValue(line, ORIGINAL_NAME_FIELD)) != null)
                {
                    drivers.Last().OriginalName = value;
                }
                else if (drivers.Count > 0 && (value = PnPUtil.GetFieldValue(line, CLASS_GUID_FIELD)) != null)
                {
                    drivers.Last().ClassGuid = value;
                }
            }

            return drivers;
        }

        /// <summary>
        /// A field stays null when its record has no matching line.
        /// </summary>
        private class PublishedDriver
        {
            public string PublishedName;
            public string OriginalName;
            public string ClassGuid;
        }
    }
}
