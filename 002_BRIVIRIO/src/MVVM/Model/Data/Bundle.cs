/*
 * Extends the shared bundle model with named installation modes taken from the bundle definition,
 * and picks which one is active. InitializeBundleData runs the base sequence. That sequence calls
 * the overridden GetBundleDefinitionData before the optional GetBundleSettingsData, so the mode
 * dictionary already exists when a mode from the settings is checked against it. The active mode
 * comes from the settings flags when settings are present, and from the definition's default
 * otherwise. Both the default and any value from the settings must be keys of InstallationModes,
 * or an ArgumentException stops initialization.
 */
using System;
using System.Linq;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.MVVM.Model.Context;
using CommonUtils.OsFiles;
using CommonUtils.Wpf;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.BurnVariables;
using System.Windows;
using WixToolset.BootstrapperApplicationApi;
using System.Runtime.InteropServices.ComTypes;
using BRIVIRIO.Common.Config;
using MaterialDesignThemes.Wpf;

/*
 * Bundle : Represents the entire installation chain and its installation modes.
 * */
namespace BRIVIRIO.MVVM.Model.Data
{
    public class Bundle : BundleBase, IBundle
    {
        /// <summary>
        /// Id of the active mode, read through InstallationMode and assigned only during
        /// initialization.
        /// </summary>
        string _defaultInstallationMode;
        string _installationMode;

        public virtual string DefaultInstallationMode
        {
            get => _defaultInstallationMode;

            set
            {
                _defaultInstallationMode = value;
                OnPropertyChanged(nameof(DefaultInstallationMode));
            }
        }

        public virtual ObservableDictionary<string, InstallationMode> InstallationModes { get; private set; }

        public virtual InstallationMode InstallationMode
        {
            // Looks up the active mode by id in the dictionary built by GetBundleDefinitionData,
            // so this works only after InitializeBundleData has run.
            get => InstallationModes[_installationMode];
        }

        #region Get Initial Data

        public override void InitializeBundleData(BundleContext bundleContext)
        {
            base.InitializeBundleData(bundleContext);

            // initialize install mode value from bundle definition in absence of bundle settings
            if (bundleContext.BundleSettings == null)
            {
                // This runs after the base sequence has returned, so it only fills the gap left
                // when GetBundleSettingsData was skipped. The value was already checked against
                // InstallationModes in GetBundleDefinitionData.
                _installationMode = ((BundleDefinition)bundleContext.BundleDefinition).DefaultInstallationMode;
            }
        }

        protected override void GetBundleSettingsData(BundleSettings bundleSettings)
        {
            base.GetBundleSettingsData(bundleSettings);
            // The settings value overrides the definition default. The check below needs
            // InstallationModes, which the base sequence built earlier from the definition.
            _installationMode = ((SetupFlags)bundleSettings.SetupFlags).InstallationMode;

            // Reject an input installation mode that is not defined in the bundle definition.
            if (!InstallationModes.ContainsKey(_installationMode))
            {
                throw new ArgumentException("Invalid installation mode: " + _installationMode);
            }
        }


        protected override void GetBundleDefinitionData(BundleDefinitionBase bundleDefinition)
        {
            base.GetBundleDefinitionData(bundleDefinition);
            DefaultInstallationMode = ((BundleDefinition)bundleDefinition).DefaultInstallationMode;

            // A new dictionary is created on each call, keyed by mode Id, and replaces any earlier
            // one.
            InstallationModes = new ObservableDictionary<string, InstallationMode>();

            foreach (InstallationMode installationMode in ((BundleDefinition)bundleDefinition).InstallationModes)
            {
                InstallationModes.Add(installationMode.Id, installationMode);
            }

            if (!InstallationModes.ContainsKey(DefaultInstallationMode))
            {
                throw new ArgumentException("Invalid default installation mode: " + DefaultInstallationMode);
            }
        }
        #endregion  // Get Initial Data
    }
}
