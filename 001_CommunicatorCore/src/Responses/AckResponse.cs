/*
 * Base reply holding a result code and a message; a code of zero counts as success.
 */
namespace Communicator.Core.Responses
{
    public class AckResponse
    {
        public AckResponse()
        { }

        public AckResponse(int code, string message)
        {
            Result = code;
            Message = message;
        }

        public string Message { get; set; }

        public int Result { get; set; }

        public bool IsOk
        {
            get
            {
                // A reply built with no arguments has Result 0, so it reports IsOk until a code is
                // set.
                return Result == 0;
            }
        }
    }
}
