/*
 * BAPackage plus a Version; the empty constructor still runs the base one, so Payloads starts
 * empty.
 */
using System;

using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BABundledPackage : BAPackage
    {
        public Version Version { get; set; }

        public BABundledPackage()
        {

        }
    }
}
