/*
 * Settable name and value pair implementing the read-only variable interface.
 */
namespace BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables
{
    public class CustomBurnVariable : ICustomBurnVariable
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
