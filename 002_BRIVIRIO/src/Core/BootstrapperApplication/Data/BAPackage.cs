/*
 * Fields shared by all package kinds: flags, log variable names, compression, cache type and the
 * package's payloads.
 */
using System.Collections.Generic;
using CommonUtils.Wpf;

using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BAPackage
    {
        public string Id { get; set; }

        public bool Vital { get; set; }

        public bool Permanent { get; set; }

        public string LogPathVariable { get; set; }

        public string RollbackLogPathVariable { get; set; }

        public bool Compressed { get; set; }

        public BOOTSTRAPPER_CACHE_TYPE Cache { get; set; }

        public List<BAPayload> Payloads { get; set; }

        /// <summary>
        /// Protected, so instances come only through subclasses; each starts with an empty Payloads
        /// list.
        /// </summary>
        protected BAPackage()
        {
            Payloads = new List<BAPayload>();
        }
    }
}
