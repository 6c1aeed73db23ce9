/*
 * A payload's Id and Name; BAInfPayload derives from it without adding fields.
 */
namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BAPayload
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public BAPayload()
        {

        }
    }
}
