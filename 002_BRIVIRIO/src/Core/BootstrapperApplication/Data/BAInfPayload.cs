/*
 * A payload kind with no fields beyond BAPayload's Id and Name.
 */
namespace BRIVIRIO.Core.BootstrapperApplication.Data
{
    public class BAInfPayload : BAPayload
    {
        public BAInfPayload() : base()
        {

        }
    }
}
