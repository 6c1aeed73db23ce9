/*
 * Base handlers for the engine's Error, Shutdown and Startup events, each of which only writes the
 * event's fields to the shared Logger at Error level. The constructor copies the interaction
 * service, engine, installer model and burn-variable provider out of an InstallEventsContext into
 * protected fields. Subclasses that override the virtual handlers can reach those fields; the base
 * handlers themselves use none of them.
 */
using System.Linq;

using CommonUtils;
using CommonUtils.OsDebugLog;

using BRIVIRIO.Core.Context;

using BRIVIRIO.MVVM.Model;

using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;


namespace BRIVIRIO.Core.BootstrapperApplication
{
    public class InstallEvents
    {
        protected IInteractionService _baInteractionService;
        protected IEngine _engine;
        protected IInstallerModel _installerModel;
        protected Core.BurnVariables.IBurnVariableProvider _burnVariableProvider;

        /// <summary>
        /// Each property is read once here, so assigning new values to the context's properties
        /// later has no effect on this instance; a null context throws NullReferenceException on
        /// the first access.
        /// </summary>
        public InstallEvents(InstallEventsContext installEventsContext)
        {
            _baInteractionService = installEventsContext.InteractionService;
            _engine = installEventsContext.Engine;
            _installerModel = installEventsContext.InstallerModel;
            _burnVariableProvider = installEventsContext.BurnVariableProvider;
        }

        public virtual void Error(object sender, ErrorEventArgs e)
        {
            // The items of e.Data are joined with ", ", so three items a, b and c print as "a, b,
            // c"; the other fields follow, each separated by " | ".
            Logger.Instance.Log(LogLevel.Error, $"{nameof(Error)}(): " +
                $"Data = {string.Join(", ", e.Data)} | " +
                $"ErrorCode = {e.ErrorCode} | " +
                $"ErrorMessage = {e.ErrorMessage} | " +
                $"ErrorType = {e.ErrorType} | " +
                $"HResult = {e.HResult} | " +
                $"PackageId = {e.PackageId} | " +
                $"Recommendation = {e.Recommendation} | " +
                $"Result = {e.Result} | " +
                $"UIHint = {e.UIHint}");
        }

        public virtual void Shutdown(object sender, ShutdownEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Error, $"{nameof(Shutdown)}(): Action = {e.Action} | HResult = {e.HResult}");
        }

        public virtual void Startup(object sender, StartupEventArgs e)
        {
            Logger.Instance.Log(LogLevel.Error, $"{nameof(Startup)}(): HResult = {e.HResult}");
        }
    }
}
