using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig;
using BRIVIRIO.Common.CustomBAConfig.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.MVVM.Model.Context;
using CommonUtils.OsFiles;
using CommonUtils.Wpf;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Bundle data merged from three sources in a fixed order: the bundle definition, the engine's
/// bundle data, then optional settings. Property changes of the packages propagate upward.
/// </summary>
public abstract class BundleBase : PropogatedPropertyBase,
IBundleBase
{
    #region class variables
    private string m_id;
    private string m_displayName;
    private string m_description;
    private Version m_version;
    private string m_logPathVariable;
    private bool m_compressed;
    private bool m_perMachine;
    private string m_upgradeCode;
    private int? m_minBatteryLevel;
    private Version m_minSupportedOsVersion;
    private string m_rtfLicense;
    private FlowDirection m_windowFlowDirection;
    private IBurnVariableProvider m_burnVariableProvider;
    private ILocalizationProvider m_localizationProvider;
    private IFileSystem m_fileSystem;
    private ObservableDictionary<string, Package> m_packages;
    #endregion class variables

    #region properties
    public virtual string Id
    {
        get => m_id;
        set
        {
            m_id = value;
            OnPropertyChanged(nameof(Id));
        }
    }
    public virtual string DisplayName
    {
        get => m_displayName;
        set
        {
            m_displayName = value;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
    public virtual string Description
    {
        get => m_description;
        set
        {
            m_description = value;
            OnPropertyChanged(nameof(Description));
        }
    }
    public virtual Version Version
    {
        get => m_version;
        set
        {
            m_version = value;
            OnPropertyChanged(nameof(Version));
        }
    }
    public virtual string LogPathVariable
    {
        get => m_logPathVariable;
        set
        {
            m_logPathVariable = value;
            OnPropertyChanged(nameof(LogPathVariable));
        }
    }
    public virtual bool Compressed
    {
        get => m_compressed;
        set
        {
            m_compressed = value;
            OnPropertyChanged(nameof(Compressed));
        }
    }
    public virtual bool PerMachine
    {
        get => m_perMachine;
        set
        {
            m_perMachine = value;
            OnPropertyChanged(nameof(PerMachine));
        }
    }
    public virtual string UpgradeCode
    {
        get => m_upgradeCode;
        set
        {
            m_upgradeCode = value;
            OnPropertyChanged(nameof(UpgradeCode));
        }
    }
    public virtual ObservableDictionary<string, Package> Packages
    {
        get => m_packages; private set
        {
            // Same unhook-then-hook pattern as the model's Bundle setter, so a replaced dictionary
            // stops propagating changes.
            ObservableDictionary<string, Package> oldPackages = m_packages;
            m_packages = value;
            if (oldPackages != null)
            {
                oldPackages.PropertyChanged -= OnPropogatedPropertyChangedEvent;
            }
            if (m_packages != null)
            {
                m_packages.PropertyChanged += OnPropogatedPropertyChangedEvent;
            }
            OnPropertyChanged(nameof(Packages));
        }
    }
    public virtual ObservableHashSet<string> BlockedExtensions { get; private set; }
    public virtual ObservableCollection<ICustomBurnVariable> CustomBurnVariables { get; private set; }
    public virtual int? MinBatteryLevel
    {
        get => m_minBatteryLevel;
        set
        {
            m_minBatteryLevel = value;
            OnPropertyChanged(nameof(MinBatteryLevel));
        }
    }
    public virtual Version MinSupportedOsVersion
    {
        get => m_minSupportedOsVersion;
        set
        {
            m_minSupportedOsVersion = value;
            OnPropertyChanged(nameof(MinSupportedOsVersion));
        }
    }
    public virtual string RtfLicense
    {
        get => m_rtfLicense;
        set
        {
            m_rtfLicense = value;
            OnPropertyChanged(nameof(RtfLicense));
        }
    }
    public virtual FlowDirection WindowFlowDirection
    {
        get => m_windowFlowDirection;
        set
        {
            m_windowFlowDirection = value;
            OnPropertyChanged(nameof(WindowFlowDirection));
        }
    }
    public virtual ObservableHashSet<string> UnsupportedAdapterList { get; private set; }
    #endregion properties
    #region public methods
    /// <summary>
    /// Order matters here. The providers and file system are stored first because definition
    /// loading uses them. Packages is created before the definition adds to it. Engine data then
    /// merges into those packages. Settings come last, so subclass checks see the definition's
    /// data.
    /// </summary>
    public virtual void InitializeBundleData(BundleContext bundleContext)
    {
        m_burnVariableProvider = bundleContext.BurnVariableProvider;
        m_localizationProvider = bundleContext.LocalizationProvider;
        if (m_localizationProvider.IsRtlLanguage)
        {
            WindowFlowDirection = FlowDirection.RightToLeft;
        }
        else
        {
            WindowFlowDirection = FlowDirection.LeftToRight;
        }
        m_fileSystem = bundleContext.FileSystem;
        Version = bundleContext.Version;
        Id = bundleContext.BABundle.Id;
        LogPathVariable = bundleContext.BABundle.LogPathVariable;
        Compressed = bundleContext.BABundle.Compressed;
        PerMachine = bundleContext.BABundle.PerMachine;
        UpgradeCode = bundleContext.BABundle.UpgradeCode;
        DisplayName = m_localizationProvider.GetString("IDS_Bundle_Title");
        Description = m_localizationProvider.GetString("IDS_Bundle_Description");
        // Each call starts from an empty dictionary, dropping any packages from an earlier call.
        Packages = new ObservableDictionary<string, Package>();
        GetBundleDefinitionData(bundleContext.BundleDefinition);
        GetBABundleData(bundleContext.BABundle);
        if (bundleContext.BundleSettings != null)
        {
            GetBundleSettingsData(bundleContext.BundleSettings);
        }
        // The license is read only when a path is given. A null read result throws.
        if (m_localizationProvider.LicenseFilePath != null)
        {
            GetRtfLicense();
        }
    }

    #endregion public methods

    #region protected methods
    protected virtual void GetBundleSettingsData(BundleSettings bundleSettings)
    {
        MinBatteryLevel = bundleSettings.SetupFlags.MinBatteryLevel;
        MinSupportedOsVersion = bundleSettings.SetupFlags.MinSupportedOsVersion;
        // ToHashSet drops duplicate adapter entries.
        UnsupportedAdapterList = new ObservableHashSet<string>(bundleSettings.UnsupportedAdapterList.ToHashSet());
    }
    protected virtual void GetBundleDefinitionData(BundleDefinitionBase bundleDefinition)
    {
        // ToHashSet drops duplicate extensions.
        BlockedExtensions = new ObservableHashSet<string>(bundleDefinition.BlockedExtensions.ToHashSet());
        foreach (BDPackage bdPackage in bundleDefinition.Packages.Values)
        {
            Package package;
            if (bdPackage is BDMsiPackage)
            {
                package = new MsiPackage();
                ((MsiPackage)package).FeaturesExpanded = ((BDMsiPackage)bdPackage).FeaturesExpanded;
                ((MsiPackage)package).Features = new Dictionary<string, MsiFeature>();
                // A duplicate feature Id throws ArgumentException from Dictionary.Add.
                foreach (BDMsiFeature bdFeature in ((BDMsiPackage)bdPackage).MsiFeatures)
                {
                    MsiFeature msiFeature = new()
                    {
                        Id = bdFeature.Id,
                        DisplayName = m_localizationProvider.GetString(bdFeature.DisplayName),
                        IsOptional = bdFeature.IsOptional,
                        IsSelected = bdFeature.IsSelected,
                    };
                    ((MsiPackage)package).Features.Add(msiFeature.Id, msiFeature);
                }
            }
            else if (bdPackage is BDExePackage)
            {
                package = new ExePackage();
            }
            else if (bdPackage is BDInfExtensionPackage)
            {
                package = new InfExtensionPackage();
            }
            else if (bdPackage is BDInfPackage)
            {
                package = new InfPackage();
            }
            else if ((bdPackage is BDBundledPackage bdbp))
            {
                package = new BundledPackage();
            }
            else
            {
                // A single unknown package type aborts the whole bundle load.
                throw new ArgumentException($"Unrecognized package : {bdPackage}");
            }
            package.Id = bdPackage.Id;
            package.DisplayName = m_localizationProvider.GetString(bdPackage.DisplayName);
            package.Description = m_localizationProvider.GetString(bdPackage.Description);
            package.ShowVersion = bdPackage.ShowVersion ? Visibility.Visible : Visibility.Collapsed;
            package.ShowInSummary = bdPackage.ShowInSummary;
            package.IsOptional = bdPackage.IsOptional;
            package.IsInstallable = true;
            // Version comes from the burn variable provider, keyed by package id and main INF. It
            // survives the version reset during the engine-data merge.
            if (bdPackage is BDInfPackage)
            {
                var m_infPackage = package as InfPackage;
                if (m_infPackage == null)
                {
                    throw new ArgumentNullException("infPackage");
                }
                m_infPackage.SourcePath = ((BDInfPackage)bdPackage).SourcePath;
                m_infPackage.CleanInstall = ((BDInfPackage)bdPackage).CleanInstall;
                m_infPackage.UninstallEnabled = ((BDInfPackage)bdPackage).UninstallEnabled;
                m_infPackage.Version = m_burnVariableProvider.GetInfVersion(package.Id, ((BDInfPackage)bdPackage).MainINF);
                m_infPackage.InfFiles = ((BDInfPackage)bdPackage).InfFiles;
            }


            // A duplicate package id throws ArgumentException.
            Packages.Add(package.Id, package);
        }
        CustomBurnVariables = new ObservableCollection<ICustomBurnVariable>(bundleDefinition.CustomBurnVariables);
    }
    /// <summary>
    /// Merges the engine's package data into the packages from the definition. A package known only
    /// to the engine is accepted only as an exe package. Any other unknown package throws
    /// InvalidDataException. Such exe packages get only an Id, with no display name or description.
    /// </summary>
    private void GetBABundleData(BABundle baBundle)
    {
        foreach (KeyValuePair<string, BAPackage> baPackage in baBundle.Packages)
        {
            Package package;
            if (!Packages.ContainsKey(baPackage.Value.Id))
            {
                if (baPackage.Value is BAExePackage)
                {
                    ExePackage exePackage = new()
                    {
                        Id = baPackage.Value.Id,
                    };
                    Packages.Add(baPackage.Value.Id, exePackage);
                }
                else
                {
                    throw new InvalidDataException("Invalid package: " + baPackage.Value.Id);
                }
            }
            package = Packages[baPackage.Value.Id];
            package.Vital = baPackage.Value.Vital;
            package.Permanent = baPackage.Value.Permanent;
            package.LogPathVariable = baPackage.Value.LogPathVariable;
            package.RollbackLogPathVariable = baPackage.Value.RollbackLogPathVariable;
            package.Compressed = baPackage.Value.Compressed;
            package.Cache = baPackage.Value.Cache;

            // Only INF packages keep a version from this point. MSI and bundled packages get
            // theirs from engine data just below, and all others stay null.
            if (!(package is InfPackage))
            {
                //Clear version for non-Inf packages.
                package.Version = null;
            }
            package.Payloads = new List<Payload>();
            foreach (BAPayload baPayload in baPackage.Value.Payloads)
            {
                Payload payload = new()
                {
                    Id = baPayload.Id,
                    Name = baPayload.Name,
                };
                package.Payloads.Add(payload);
            }
            // The casts assume the definition created an MsiPackage under this id. A differently
            // typed package with the same id throws InvalidCastException.
            if (baPackage.Value is BAMsiPackage)
            {
                ((MsiPackage)package).ProductCode = ((BAMsiPackage)baPackage.Value).ProductCode;
                ((MsiPackage)package).UpgradeCode = ((BAMsiPackage)baPackage.Value).UpgradeCode;
                ((MsiPackage)package).Version = ((BAMsiPackage)baPackage.Value).Version;
            }
            else if (baPackage.Value is BABundledPackage)
            {
                package.Version = ((BABundledPackage)baPackage.Value).Version;
            }
            else if (package is InfPackage && !(package is InfExtensionPackage))
            {
                // Replaces each listed INF file name with its payload's full name, matched by file
                // name only. For example, "driver.inf" becomes "x64\driver.inf". IndexOf is an
                // exact, case-sensitive match, and a payload with no listed entry throws
                // MissingFieldException.
                foreach (BAPayload baPayload in baPackage.Value.Payloads)
                {
                    if (baPayload is BAInfPayload)
                    {
                        InfPackage infPackage = (package as InfPackage);
                        string infFileName = System.IO.Path.GetFileName(baPayload.Name);
                        int infFileIndex = infPackage.InfFiles.IndexOf(infFileName);
                        if (infFileIndex == -1)
                        {
                            throw new MissingFieldException("INF file is missing: " + infFileName);
                        }
                        infPackage.InfFiles[infFileIndex] = baPayload.Name;
                    }
                }
            }
        }
    }

    /// <summary>
    /// An empty file is accepted as license text. Only a null result throws.
    /// </summary>
    private void GetRtfLicense()
    {
        string licenseFile = m_localizationProvider.LicenseFilePath;
        string? rtfText = m_fileSystem.FileReadAllText(licenseFile);
        if (rtfText == null)
        {
            throw new ArgumentNullException("rtfText");
        }
        RtfLicense = rtfText;
    }

    #endregion protected methods
}

/// <summary>
/// Nested bundle package; shown with the package icon.
/// </summary>
internal class BundledPackage : Package
{
    public override PackIconKind PackIconKind => PackIconKind.Package;
}
