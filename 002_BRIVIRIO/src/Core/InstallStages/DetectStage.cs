/*
 * Adds two checks to the base detect stage's evaluation. EvaluateSetupFlags runs the base checks
 * first, then, unless uninstalling, confirms that the bundle's selected installation mode is one
 * of its declared modes. EvaluateBlockedExtensions reads the extension ID from each INF file of
 * the selected mode's INF packages and records any blocked one in BlockedInfs. Both methods report
 * their outcome as a BAReturnCode.
 */
using System.IO;

using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Data;
using Microsoft.Win32;
using CommonUtils.OsDebugLog;

namespace BRIVIRIO.Core.InstallStages
{
    // NOTE: Counterpart of BootstrapperApplication.Detect
    public class DetectStage : DetectStageBase
    {
        public DetectStage(InstallStageContext installStageContext) : base(installStageContext)
        {
        }

        protected override BAReturnCode EvaluateSetupFlags()
        {
            // Any non-Success code from the base checks is returned unchanged, so the mode check
            // below runs only when they pass.
            var returnCode = base.EvaluateSetupFlags();
            if (returnCode != BAReturnCode.Success)
            {
                return returnCode;
            }

            if (_installerModel.LaunchAction != WixToolset.BootstrapperApplicationApi.LaunchAction.Uninstall)
            {
                var setting = (_installerModel.Bundle as IBundle).InstallationMode;
                // The mode is valid only if its Id is a key in InstallationModes; otherwise the
                // result is InvalidInstallationMode.
                if (!(_installerModel.Bundle as IBundle).InstallationModes.ContainsKey(setting.Id))
                {
                    Logger.Instance.Log(LogLevel.Error, $"Invalid installation mode: {setting}");
                    return BAReturnCode.InvalidInstallationMode;
                }
            }

            return BAReturnCode.Success;
        }

        protected override BAReturnCode EvaluateBlockedExtensions()
        {
            if (_installerModel.LaunchAction != WixToolset.BootstrapperApplicationApi.LaunchAction.Uninstall)
            {
                bool isBlockedExtension = false;
                foreach (var entry in _installerModel.Bundle.Packages)
                {
                    // Only INF extension packages listed in the selected installation mode are
                    // inspected.
                    if (entry.Value is InfExtensionPackage &&
                        (_installerModel.Bundle as IBundle).InstallationMode.Packages.ContainsKey(entry.Key))
                    {
                        foreach (var inf in (entry.Value as InfExtensionPackage).InfFiles)
                        {
                            // INF names are resolved against the startup directory, and files that
                            // are not found there are skipped.
                            var infPath = Path.Combine(_burnVariableProvider.StartupDir, inf);
                            if (_fileSystem.FileExists(infPath))
                            {
                                var extensionIdFromInf = _pnpDevice.GetExtensionIDFromINF(infPath);
                                if (_installerModel.Bundle.BlockedExtensions.Contains(extensionIdFromInf))
                                {
                                    Logger.Instance.Log(LogLevel.Error, $"There is a blocked extension: {inf}");
                                    _installerModel.BlockedInfs.Add(inf);
                                    // The scan goes on after a match, so every blocked INF is
                                    // recorded.
                                    isBlockedExtension = true;
                                }
                            }
                        }
                    }
                }

                // When FCode is set, blocked INFs are still logged and recorded, but the method
                // returns Success.
                if (!_coreBACommand.FCode && isBlockedExtension)
                {
                    return BAReturnCode.BlockedExtension;
                }
            }

            return BAReturnCode.Success;
        }
    }   
}
