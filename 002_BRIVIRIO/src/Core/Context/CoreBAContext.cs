/*
 * Mutable holder for the installer's service abstractions: the file system, app installer, bundle
 * data, definition and settings parsers, Burn variables, localization, XML, OS execution, WPF,
 * PnP, mutexes, Win32, registry, wait handles, a core command object and three manual-reset
 * events. Every member has a public getter and setter, and no constructor assigns them, so each
 * one stays null until some caller sets it.
 */
using CommonUtils.OsExecute;
using CommonUtils.OsFiles;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using CommonUtils.OsRegistry;
using CommonUtils.OsSystem;
using CommonUtils.OsSystem.EventWaitHandleWrapper;
using CommonUtils.OsSystem.MutexWrapper;
using CommonUtils.OsSystem.PnP;
using CommonUtils.OsSystem.ResetEventWrapper;
using CommonUtils.OsSystem.UWP;
using CommonUtils.OsSystem.Wpf;
using CommonUtils.Win32Api;
using CommonUtils.Wpf;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.CustomBAConfig;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Common.Config;

namespace BRIVIRIO.Core.Context
{
    /// <summary>
    /// Class that contains shared services.
    /// </summary>
    public class CoreBAContext
    {
        public IFileSystem FileSystem { get; set; }

        public IAppInstallerWrapper AppInstallerWrapper { get; set; }

        public IBADataParser BADataParser { get; set; }

        public IBundleDefinitionParserBase BundleDefinitionParser { get; set; }

        /// <summary>
        /// Typed by interface. BundleSettingsParserBase in this code base implements it and turns a
        /// bundle settings XML file into BundleSettings.
        /// </summary>
        public IBundleSettingsParserBase BundleSettingsParser { get; set; }

        public IBurnVariableProvider BurnVariableProvider { get; set; }

        public ILocalizationParser LocalizationParser { get; set; }

        public IXmlDocumentWrapperProvider XmlDocumentWrapperProvider { get; set; }

        public IOsSystem OsSystem { get; set; }

        public IOsExecute OsExecute { get; set; }

        public IWpfWrapper WpfWrapper { get; set; }

        public IWpfWindowWrapperProvider WpfWindowWrapperProvider { get; set; }

        public IPnPDevice PnPDevice { get; set; }

        public IMutexWrapperProvider MutexWrapperProvider { get; set; }

        public IWin32ApiWrapper Win32ApiWrapper { get; set; }

        public IRegistryKeyWrapperProvider RegistryKeyWrapperProvider { get; set; }

        public IEventWaitHandleWrapperProvider EventWaitHandleWrapperProvider { get; set; }

        public ICoreBACommand CoreBACommand { get; set; }

        /// <summary>
        /// These three events are held as the concrete ManualResetEventWrapper type, not behind an
        /// interface like the other members.
        /// </summary>
        public ManualResetEventWrapper UIThreadStartedEventWrapper { get; set; }

        public ManualResetEventWrapper BAManualResetEventWrapper { get; set; }

        public ManualResetEventWrapper CancelManualResetEventWrapper { get; set; }
    }
}
