/*
 * Immutable description of a related bundle, including its WiX relation type. Init-only properties
 * can be set only while the object is created.
 */
using System;

namespace BRIVIRIO.MVVM.Model.Data
{
    // https://docs.firegiant.com/burn/detect-phase/
    public class RelatedBundle
    {
        public string Id { get; init; }
        public string Tag { get; init; }
        public bool Cached { get; init; }
        public bool PerMachine { get; init; }
        public WixToolset.BootstrapperApplicationApi.RelationType RelationType { get; init; }
        public Version Version { get; init; }
    }
}
