/*
 * BAPackage plus ProductCode, UpgradeCode and a Version; Payloads starts as an empty list from the
 * base constructor.
 */
using System;

using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BAMsiPackage : BAPackage
    {
        public string ProductCode { get; set; }

        public string UpgradeCode { get; set; }

        public Version Version { get; set; }

        public BAMsiPackage()
        {

        }
    }
}
