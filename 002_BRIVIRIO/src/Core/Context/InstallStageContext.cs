/*
 * Record that holds the four members of InstallEventsContext plus the bootstrapper and core
 * command objects and the OS, WPF, PnP, file-system, app-installer, Win32 and mutex wrappers.
 * Every member except AppInstallerWrapper is init-only, so it is fixed once an object initializer
 * or with-expression completes.
 */
using CommonUtils.OsFiles;
using CommonUtils.OsSystem;
using CommonUtils.OsSystem.MutexWrapper;
using CommonUtils.OsSystem.PnP;
using CommonUtils.OsSystem.UWP;
using CommonUtils.OsSystem.Wpf;
using CommonUtils.Win32Api;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.MVVM.Model;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.Context
{
    public record InstallStageContext
    {
        public IInteractionService InteractionService { get; init; }

        public IEngine Engine { get; init; }

        public IInstallerModel InstallerModel { get; init; }

        public IBurnVariableProvider BurnVariableProvider { get; init; }

        public IBootstrapperCommand BootstrapperCommand { get; init; }

        public ICoreBACommand CoreBACommand { get; init; }

        public IOsSystem OsSystem { get; init; }

        public IWpfWrapper WpfWrapper { get; init; }

        public IPnPDevice PnPDevice { get; init; }

        public IFileSystem FileSystem { get; init; }

        /// <summary>
        /// Unlike the other members it has a public setter, so code holding an instance can replace
        /// it after construction.
        /// </summary>
        public IAppInstallerWrapper AppInstallerWrapper { get; set; }

        public IWin32ApiWrapper Win32ApiWrapper { get; init; }

        public IMutexWrapperProvider MutexWrapperProvider { get; init; }
    }
}
