using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO
{
    /// <summary>
    /// This shell exposes a simple Main method that instantiates a ManagedBootstrapperApplication and calls Run on it.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Run hands control to the WiX engine, which drives the installer through the CoreBA
            // instance passed here.
            ManagedBootstrapperApplication.Run(new BRIVIRIO.Core.BootstrapperApplication.CoreBA());
        }
    }
}
