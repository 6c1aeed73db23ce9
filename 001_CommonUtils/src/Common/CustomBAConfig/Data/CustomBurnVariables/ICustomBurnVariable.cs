namespace BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables
{
    /// <summary>
    /// A Burn variable the bundle definition declares.
    /// </summary>
    public interface ICustomBurnVariable
    {
        string Name { get; }
        string Value { get; }
    }
}
