/*
 * Abstract bundle model that turns the installer's startup context into observable data the UI can
 * bind to. InitializeBundleData is the entry point. It stores the burn-variable, localization and
 * file-system providers and sets bundle-wide values from the engine's bundle data. It then creates
 * an empty Packages dictionary, fills it from the bundle definition, merges engine package data
 * into it, applies optional bundle settings and loads an RTF license. These steps share the
 * provider fields and the Packages dictionary, so their order matters. The two protected Get
 * methods are virtual, so a derived bundle can extend them while still calling the base.
 */
using CommonUtils.OsFiles;
using CommonUtils.Wpf;
using BRIVIRIO.Common.CustomBAConfig.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model.Context;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace BRIVIRIO.MVVM.Model.Data
{
    public abstract class BundleBase : PropogatedPropertyBase, IBundleBase
    {
        #region Fields
        string _id;
        string _displayName;
        string _description;
        Version _version;
        string _logPathVariable;
        bool _compressed;
        bool _perMachine;
        string _upgradeCode;
        int? _minBatteryLevel;
        Version _minSupportedOsVersion;
        string _rtfLicense;
        FlowDirection _windowFlowDirection;

        /// <summary>
        /// These are set at the start of InitializeBundleData and are null until then. The Get
        /// methods below read them.
        /// </summary>
        IBurnVariableProvider _burnVariableProvider;
        ILocalizationProvider _localizationProvider;
        IFileSystem _fileSystem;
        public virtual string Id
        {
            get => _id;

            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public virtual string DisplayName
        {
            get => _displayName;

            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public virtual string Description
        {
            get => _description;

            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public virtual Version Version
        {
            get => _version;

            set
            {
                _version = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public virtual string LogPathVariable
        {
            get => _logPathVariable;

            set
            {
                _logPathVariable = value;
                OnPropertyChanged(nameof(LogPathVariable));
            }
        }

        public virtual bool Compressed
        {
            get => _compressed;

            set
            {
                _compressed = value;
                OnPropertyChanged(nameof(Compressed));
            }
        }

        public virtual bool PerMachine
        {
            get => _perMachine;

            set
            {
                _perMachine = value;
                OnPropertyChanged(nameof(PerMachine));
            }
        }

        public virtual string UpgradeCode
        {
            get => _upgradeCode;

            set
            {
                _upgradeCode = value;
                OnPropertyChanged(nameof(UpgradeCode));
            }
        }

        public virtual ObservableDictionary<string, Package> Packages
        {
            get => _packages;

            private set
            {
                // Moves PropertyChanged forwarding from the old dictionary to the new one. Only
                // the current dictionary's events then reach OnPropogatedPropertyChangedEvent.
                ObservableDictionary<string, Package> oldValue = _packages;
                _packages = value;

                if (oldValue != null)
                {
                    oldValue.PropertyChanged -= this.OnPropogatedPropertyChangedEvent;
                }

                if (_packages != null)
                {
                    _packages.PropertyChanged += this.OnPropogatedPropertyChangedEvent;
                }

                OnPropertyChanged(nameof(Packages));
            }
        }
        private ObservableDictionary<string, Package> _packages;

        public virtual ObservableHashSet<string> BlockedExtensions { get; private set; }

        public virtual ObservableCollection<ICustomBurnVariable> CustomBurnVariables { get; private set; }

        public virtual int? MinBatteryLevel
        {
            get => _minBatteryLevel;

            set
            {
                _minBatteryLevel = value;
                OnPropertyChanged(nameof(MinBatteryLevel));
            }
        }

        public virtual Version MinSupportedOsVersion
        {
            get => _minSupportedOsVersion;

            set
            {
                _minSupportedOsVersion = value;
                OnPropertyChanged(nameof(MinSupportedOsVersion));
            }
        }

        public virtual string RtfLicense
        {
            get => _rtfLicense;

            set
            {
                _rtfLicense = value;
                OnPropertyChanged(nameof(RtfLicense));
            }
        }

        public virtual FlowDirection WindowFlowDirection
        {
            get => _windowFlowDirection;

            set
            {
                _windowFlowDirection = value;
                OnPropertyChanged(nameof(WindowFlowDirection));
            }
        }

        /// <summary>
        /// Stays null unless GetBundleSettingsData runs, which happens only when bundle settings
        /// are present.
        /// </summary>
        public virtual ObservableHashSet<string> UnsupportedAdapterList { get; private set; }

        #endregion

        #region Get Initial Data

        protected virtual void GetBundleSettingsData(BRIVIRIO.Core.CustomBAConfig.Data.BundleSettings bundleSettings)
        {
            // Copies the battery and OS limits from the setup flags. MinBatteryLevel is nullable,
            // so it can also hold no limit.
            MinBatteryLevel = bundleSettings.SetupFlags.MinBatteryLevel;
            MinSupportedOsVersion = bundleSettings.SetupFlags.MinSupportedOsVersion;
            // ToHashSet collapses duplicate adapter names into one entry.
            UnsupportedAdapterList = new ObservableHashSet<string>(
                bundleSettings.UnsupportedAdapterList.ToHashSet());
        }

        protected virtual void GetBundleDefinitionData(BRIVIRIO.Common.Config.Data.BundleDefinitionBase bundleDefinition)
        {
            // As with adapters, duplicate extensions collapse into one entry.
            BlockedExtensions = new ObservableHashSet<string>(bundleDefinition.BlockedExtensions.ToHashSet<string>());

            // Each definition package becomes a model package of the matching type. Packages must
            // already exist, which InitializeBundleData ensures before it calls this.
            foreach (var definitionPackage in bundleDefinition.Packages.Values)
            {
                Package package;
                // Type tests run from top to bottom, so BDInfExtensionPackage is matched before
                // BDInfPackage for any definition that passes both tests. MSI packages also take
                // the expanded flag and their feature list.
                if (definitionPackage is BDMsiPackage)
                {
                    package = new MsiPackage();
                    ((MsiPackage)package).FeaturesExpanded = ((BDMsiPackage)definitionPackage).FeaturesExpanded;
                    ((MsiPackage)package).Features = new Dictionary<string, MsiFeature>();
                    // Features are keyed by Id in a Dictionary, whose Add throws ArgumentException
                    // if two features share an Id.
                    foreach (var msiFeature in ((BDMsiPackage)definitionPackage).MsiFeatures)
                    {
                        // The feature display name is passed through
                        // _localizationProvider.GetString, the same way package names and
                        // descriptions are.
                        var feature = new MsiFeature()
                        {
                            Id = msiFeature.Id,
                            DisplayName = _localizationProvider.GetString(msiFeature.DisplayName),
                            IsOptional = msiFeature.IsOptional,
                            IsSelected = msiFeature.IsSelected
                        };

                        ((MsiPackage)package).Features.Add(feature.Id, feature);
                    }
                }
                else if (definitionPackage is BDExePackage)
                {
                    package = new ExePackage();
                }
                else if (definitionPackage is BDInfExtensionPackage)
                {
                    package = new InfExtensionPackage();
                }
                else if (definitionPackage is BDInfPackage)
                {
                    package = new InfPackage();
                }
                else if (definitionPackage is BDBundledPackage)
                {
                    package = new BundledPackage();
                }
                else if (definitionPackage is BRIVIRIO.Common.Config.Data.BDMsixPackage)
                {
                    package = new MsixPackage();
                }
                else
                {
                    // Any definition type not listed above stops the whole initialization.
                    throw new ArgumentException($"Unrecognized package : {definitionPackage}");
                }

                package.Id = definitionPackage.Id;
                package.DisplayName = _localizationProvider.GetString(definitionPackage.DisplayName);
                package.Description = _localizationProvider.GetString(definitionPackage.Description);
                package.ShowVersion = definitionPackage.ShowVersion ? Visibility.Visible : Visibility.Collapsed;
                package.ShowInSummary = definitionPackage.ShowInSummary;
                package.IsOptional = definitionPackage.IsOptional;
                package.IsInstallable = true;

                // Every definition package gets the shared fields above, including IsInstallable
                // set to true. INF and MSIX packages then copy their type-specific data. An INF
                // package reads its version through the burn-variable provider from the package Id
                // and its main INF file, and GetBABundleData does not clear that version later.
                if (definitionPackage is BDInfPackage)
                {
                    InfPackage infPackage = package as InfPackage;

                    if (package is not InfPackage)
                    {
                        throw new ArgumentNullException(nameof(infPackage));
                    }

                    infPackage.SourcePath = ((BDInfPackage)definitionPackage).SourcePath;
                    infPackage.CleanInstall = ((BDInfPackage)definitionPackage).CleanInstall;
                    infPackage.UninstallEnabled = ((BDInfPackage)definitionPackage).UninstallEnabled;
                    infPackage.Version = _burnVariableProvider.GetInfVersion(
                                                                    package.Id, ((BDInfPackage)definitionPackage).MainINF);

                    // These are the bare file names from the definition. GetBABundleData later
                    // replaces each one with the matching payload's full name.
                    infPackage.InfFiles = ((BDInfPackage)definitionPackage).InfFiles;
                }
                else if (definitionPackage is BRIVIRIO.Common.Config.Data.BDMsixPackage)
                {
                    MsixPackage msixPackage = package as MsixPackage;

                    if (msixPackage == null)
                    {
                        throw new ArgumentNullException(nameof(msixPackage));
                    }

                    msixPackage.SourcePath = ((BRIVIRIO.Common.Config.Data.BDMsixPackage)definitionPackage).SourcePath;
                    msixPackage.SourceFile = ((BRIVIRIO.Common.Config.Data.BDMsixPackage)definitionPackage).SourceFile;
                    msixPackage.UninstallEnabled = ((BRIVIRIO.Common.Config.Data.BDMsixPackage)definitionPackage).UninstallEnabled;
                    msixPackage.PerMachine = ((BRIVIRIO.Common.Config.Data.BDMsixPackage)definitionPackage).PerMachine;
                    msixPackage.InstallDependencies = ((BRIVIRIO.Common.Config.Data.BDMsixPackage)definitionPackage).InstallDependencies;
                    // Name and version come from the burn-variable provider for the package's
                    // source file, not from the definition.
                    msixPackage.Name = _burnVariableProvider.GetMsixName(package.Id, msixPackage.SourceFile);
                    msixPackage.Version = _burnVariableProvider.GetMsixVersion(package.Id, msixPackage.SourceFile);
                }


                // Keyed by package Id. GetBABundleData relies on these keys to match engine
                // packages to definition packages.
                Packages.Add(package.Id, package);
            }

            // The definition's custom variables are copied into a new observable collection.
            CustomBurnVariables = new ObservableCollection<ICustomBurnVariable>(bundleDefinition.CustomBurnVariables);
        }

        /// <summary>
        /// Merges the engine's package data into Packages. A package the definition did not declare
        /// is accepted only if it is an executable package. It is added as a bare ExePackage with
        /// just its Id, so its DisplayName stays null and IsInstallable stays false. Any other
        /// undeclared package throws InvalidDataException. Every package then takes its engine
        /// attributes, a fresh payload list, and either a type-specific version or its INF paths.
        /// </summary>
        private void GetBABundleData(BABundle baBundle)
        {
            foreach (var keyValue in baBundle.Packages)
            {
                Package package;

                if (!Packages.ContainsKey(keyValue.Value.Id))
                {
                    if (keyValue.Value is BAExePackage)
                    {
                        var exePackage = new ExePackage
                        {
                            Id = keyValue.Value.Id,
                        };

                        Packages.Add(keyValue.Value.Id, exePackage);
                    }
                    else
                    {
                        throw new InvalidDataException("Invalid package: " + keyValue.Value.Id);
                    }
                }

                package = Packages[keyValue.Value.Id];
                package.Vital = keyValue.Value.Vital;
                package.Permanent = keyValue.Value.Permanent;
                package.LogPathVariable = keyValue.Value.LogPathVariable;
                package.RollbackLogPathVariable = keyValue.Value.RollbackLogPathVariable;
                package.Compressed = keyValue.Value.Compressed;
                package.Cache = keyValue.Value.Cache;

                // Versions survive this step only for INF and MSIX packages, whose versions came
                // from burn variables. All other versions are cleared here, and MSI and bundled
                // packages get theirs again from engine data below.
                if (package is not InfPackage && package is not MsixPackage )
                {
                    package.Version = null;
                }

                package.Payloads = new List<Payload>();
                // The payload list is rebuilt from scratch with Id and Name only, replacing
                // whatever it held before.
                foreach (var baPayload in keyValue.Value.Payloads)
                {
                    // Add package payloads
                    var payload = new Payload
                    {
                        Id = baPayload.Id,
                        Name = baPayload.Name
                    };

                    package.Payloads.Add(payload);
                }

                // The cast assumes the engine's MSI package shares its Id with an MSI package
                // built from the definition. If it does not, the cast throws InvalidCastException.
                if (keyValue.Value is BRIVIRIO.Core.BootstrapperApplication.Data.BAMsiPackage)
                {
                    ((MsiPackage)package).ProductCode = ((BRIVIRIO.Core.BootstrapperApplication.Data.BAMsiPackage)keyValue.Value).ProductCode;
                    ((MsiPackage)package).UpgradeCode = ((BRIVIRIO.Core.BootstrapperApplication.Data.BAMsiPackage)keyValue.Value).UpgradeCode;
                    ((MsiPackage)package).Version = ((BRIVIRIO.Core.BootstrapperApplication.Data.BAMsiPackage)keyValue.Value).Version;
                }
                else if (keyValue.Value is BRIVIRIO.Core.BootstrapperApplication.Data.BABundledPackage)
                {
                    package.Version = ((BRIVIRIO.Core.BootstrapperApplication.Data.BABundledPackage)keyValue.Value).Version;
                }
                else if ((package is InfPackage) && (package is not InfExtensionPackage))
                {
                    // INF extension packages are excluded here. For a plain INF package, each INF
                    // payload's full name replaces the bare file name listed in the definition.
                    // Example: a payload named drivers\x64\a.inf gives a.inf; if InfFiles is
                    // [a.inf, b.inf], entry 0 becomes drivers\x64\a.inf.
                    foreach (var baPayload in keyValue.Value.Payloads)
                    {
                        if (baPayload is BRIVIRIO.Core.BootstrapperApplication.Data.BAInfPayload)
                        {
                            InfPackage infPackage = package as InfPackage;

                            string infFile = System.IO.Path.GetFileName(baPayload.Name);
                            // IndexOf requires an exact, case-sensitive match, so a name that
                            // differs only in letter case counts as missing.
                            int fileIndex = infPackage.InfFiles.IndexOf(infFile);

                            if (fileIndex == -1)
                            {
                                // An INF payload whose file is not listed in the definition stops
                                // initialization. Once an entry has been replaced by a longer
                                // path, a later payload with the same file name no longer matches
                                // it and also throws here.
                                throw new System.MissingFieldException("INF file is missing: " + infFile);
                            }

                            infPackage.InfFiles[fileIndex] = baPayload.Name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the license text from the localization provider's license path through the
        /// file-system wrapper. A null result throws ArgumentNullException instead of leaving
        /// RtfLicense unset.
        /// </summary>
        private void GetRtfLicense()
        {
            string licensePath = _localizationProvider.LicenseFilePath;

            var rtfText = _fileSystem.FileReadAllText(licensePath);

            if (rtfText == null)
            {
                throw new ArgumentNullException(nameof(rtfText));
            }

            RtfLicense = rtfText;
        }

        /// <summary>
        /// The provider fields are assigned first because GetBundleDefinitionData and GetRtfLicense
        /// use them.
        /// </summary>
        public virtual void InitializeBundleData(BundleContext bundleContext)
        {
            _burnVariableProvider = bundleContext.BurnVariableProvider;
            _localizationProvider = bundleContext.LocalizationProvider;
            // Right-to-left languages flip the window layout; every other language uses
            // left-to-right.
            if (_localizationProvider.IsRtlLanguage)
            {
                WindowFlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                WindowFlowDirection = FlowDirection.LeftToRight;
            }

            _fileSystem = bundleContext.FileSystem;
            Version = bundleContext.Version;

            Id = bundleContext.BABundle.Id;
            LogPathVariable = bundleContext.BABundle.LogPathVariable;
            Compressed = bundleContext.BABundle.Compressed;
            PerMachine = bundleContext.BABundle.PerMachine;
            UpgradeCode = bundleContext.BABundle.UpgradeCode;

            // The bundle title and description come from fixed localization keys, not from engine
            // data.
            DisplayName = _localizationProvider.GetString("IDS_Bundle_Title");
            Description = _localizationProvider.GetString("IDS_Bundle_Description");

            // Created before GetBundleDefinitionData, which adds to it but does not create it.
            // Assigning through the property also hooks up change forwarding.
            Packages = new ObservableDictionary<string, Package>();

            // The definition must load before the engine data, because GetBABundleData merges
            // packages by Id and accepts only executable packages that the definition lacks.
            GetBundleDefinitionData(bundleContext.BundleDefinition);

            GetBABundleData(bundleContext.BABundle);

            // Settings are optional. Without them, the values derived from settings keep their
            // defaults.
            if (bundleContext.BundleSettings != null)
            {
                GetBundleSettingsData(bundleContext.BundleSettings);
            }

            // A null license path skips loading and leaves RtfLicense null.
            if (_localizationProvider.LicenseFilePath != null)
            {
                GetRtfLicense();
            }
        }
        #endregion  // Get Initial Data
    }
}
