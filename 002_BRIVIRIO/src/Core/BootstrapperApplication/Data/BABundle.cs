/*
 * Holds a bundle's identity, logging and install flags, plus its packages in a string-keyed
 * dictionary.
 */
using System.Collections.Generic;

using CommonUtils.Wpf;

namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BABundle
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string LogPathVariable { get; set; }
        public bool Compressed { get; set; }
        public bool PerMachine { get; set; }
        public string UpgradeCode { get; set; }
        public Dictionary<string, BAPackage> Packages { get; set; }

        public BABundle()
        {
            // Created up front, so a fresh bundle has an empty, non-null package map.
            Packages = new Dictionary<string, BAPackage>();
        }
    }
}
