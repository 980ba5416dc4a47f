/*
 * Reply reporting three timing figures for an injection as long integers.
 */
namespace Communicator.Core.Responses
{
    public class InjectResponse
    {
        public long BuildTime { get; set; }
        public long LoadTime { get; set; }
        public long InitTime { get; set; }
    }
}
