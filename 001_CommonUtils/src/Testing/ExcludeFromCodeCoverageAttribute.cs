using System;

namespace CommonUtils.Testing
{
    /// <summary>
    /// Marks a class or method that only wires up concrete types, so coverage tools leave it out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = false, AllowMultiple = false)]
    public sealed class ExcludeFromCodeCoverageAttribute : Attribute
    {
    }
}
