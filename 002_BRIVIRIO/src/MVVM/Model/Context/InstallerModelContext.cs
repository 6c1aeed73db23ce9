/*
 * Gathers what an installer model uses into one init-only record: install data, the bootstrapper
 * command, the interaction service, the WiX engine, burn variables, the bundle, file system access
 * and process execution.
 */
using CommonUtils.OsExecute;
using CommonUtils.OsFiles;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.Context;
using BRIVIRIO.MVVM.Model.Data;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Context
{
    public record InstallerModelContext
    {
        public InstallDataContext? InstallDataContext { get; init; }
        public IBootstrapperCommand? BootstrapperCommand { get; init; }
        public IInteractionService? InteractionService { get; init; }
        public IEngine? Engine { get; init; }
        public IBurnVariableProvider? BurnVariableProvider { get; init; }
        /// <summary>
        /// FileSystem and OsExecute are the only two members not declared nullable.
        /// </summary>
        public IFileSystem FileSystem { get; init; }
        public BundleBase? Bundle { get; init; }
        public IOsExecute OsExecute { get; init; }
    }
}
