/*
 * Reports a reply body that could not be parsed; ErrorCode stays 0.
 */
namespace BRITEVEX.Shared.API.Infra
{
    public class BadResponseException : ApiResponseException
    {
        public BadResponseException(string responseString) : base(responseString)
        {
        }
    }
}
