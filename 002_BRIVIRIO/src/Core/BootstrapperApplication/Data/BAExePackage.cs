/*
 * BAPackage fields plus a Version; the base constructor leaves Payloads as an empty list.
 */
using System;

using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BAExePackage : BAPackage
    {
        public Version Version { get; set; }

        public BAExePackage()
        {

        }
    }
}
