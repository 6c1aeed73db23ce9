// Compiler support type: .NET Framework 4.8 lacks it, and records / init-only properties need it.
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Reserved for the compiler to mark init-only setters.
    /// </summary>
    internal static class IsExternalInit
    {
    }
}
