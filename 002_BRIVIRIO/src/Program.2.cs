using BRIVIRIO.Core.BootstrapperApplication;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO
{
    internal class Program
    {
        /// <summary>
        /// Entry point: hands control to the WiX bootstrapper host, which drives CoreBA for the
        /// rest of the run.
        /// </summary>
        static void Main() => ManagedBootstrapperApplication.Run(new CoreBA());
    }
}
