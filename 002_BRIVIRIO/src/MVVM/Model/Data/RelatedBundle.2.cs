using System;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Immutable after creation, since every property is init-only.
/// </summary>
public class RelatedBundle
{
    public string Id { get; init; }
    public string Tag { get; init; }
    public bool Cached { get; init; }
    public bool PerMachine { get; init; }
    public RelationType RelationType { get; init; }
    public Version Version { get; init; }
}
