/*
 * Id and name of one package payload, copied from engine data.
 */
namespace BRIVIRIO.MVVM.Model.Data
{
    public class Payload
    {
        public string Id { get;  set; }

        public string Name { get; set; }
    }
}
