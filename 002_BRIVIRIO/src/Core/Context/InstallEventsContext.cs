/*
 * Init-only record that groups the Burn engine from the WiX bootstrapper API, an interaction
 * service, the installer model and the Burn variable provider. InstallStageContext repeats these
 * four members.
 */
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.MVVM.Model;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.Context
{
    /// <summary>
    /// Class that contains BA install event related services.
    /// </summary>
    public record InstallEventsContext
    {
        public IInteractionService InteractionService { get; init; }

        public IEngine Engine { get; init; }

        public IInstallerModel InstallerModel { get; init; }

        public IBurnVariableProvider BurnVariableProvider { get; init; }
    }
}
