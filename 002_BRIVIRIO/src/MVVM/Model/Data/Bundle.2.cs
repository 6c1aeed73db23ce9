using System;
using BundleBase = BRIVIRIO.MVVM.Model.Data.BundleBase;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.MVVM.Model.Context;
using BRIVIRIO.MVVM.Model.Data;
using CommonUtils.OsFiles;
using CommonUtils.Wpf;
using MaterialDesignThemes.Wpf;
using WixToolset.BootstrapperApplicationApi;
using System.Windows;

namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Adds installation modes to the bundle data loaded by BundleBase.
/// </summary>
public class Bundle : BundleBase, IBundle
{
    #region class fields

    private string m_defaultInstallationMode;
    private string m_installationMode;
    #endregion class fields

    #region properties
    public virtual string DefaultInstallationMode
    {
        get => m_defaultInstallationMode;
        set
        {
            m_defaultInstallationMode = value;
            OnPropertyChanged(nameof(DefaultInstallationMode));
        }
    }
    public virtual ObservableDictionary<string, InstallationMode> InstallationModes { get; private set; }
    /// <summary>
    /// Throws KeyNotFoundException if the current mode id is not a key. Both sources of that id are
    /// validated against InstallationModes during loading.
    /// </summary>
    public virtual InstallationMode InstallationMode => InstallationModes[m_installationMode];
    #endregion properties

    #region public methods
    /// <summary>
    /// The base call loads the definition and the optional settings first. Without settings, the
    /// mode falls back to the definition's default.
    /// </summary>
    public override void InitializeBundleData(BundleContext bundleContext)
    {
        base.InitializeBundleData(bundleContext);
        if (bundleContext.BundleSettings == null)
        {
            m_installationMode = ((BundleDefinition)bundleContext.BundleDefinition).DefaultInstallationMode;
        }
    }

    #endregion public methods

    #region protected methods
    protected override void GetBundleSettingsData(BundleSettings bundleSettings)
    {
        base.GetBundleSettingsData(bundleSettings);
        // The settings mode overrides the default. It can be checked here because the definition,
        // and so InstallationModes, is loaded before the settings.
        m_installationMode = ((SetupFlags)bundleSettings.SetupFlags).InstallationMode;
        if (!InstallationModes.ContainsKey(m_installationMode))
        {
            throw new ArgumentException("Invalid installation mode: " + m_installationMode);
        }
    }

    protected override void GetBundleDefinitionData(BundleDefinitionBase bundleDefinition)
    {
        base.GetBundleDefinitionData(bundleDefinition);
        DefaultInstallationMode = ((BundleDefinition)bundleDefinition).DefaultInstallationMode;
        InstallationModes = new ObservableDictionary<string, InstallationMode>();
        foreach (var installationMode in ((BundleDefinition)bundleDefinition).InstallationModes)
        {
            InstallationModes.Add(installationMode.Id, installationMode);
        }
        // The default must be one of the listed modes, or InstallationMode would throw later.
        if (!InstallationModes.ContainsKey(DefaultInstallationMode))
        {
            throw new ArgumentException("Invalid default installation mode: " + DefaultInstallationMode);
        }
    }
    #endregion
}
