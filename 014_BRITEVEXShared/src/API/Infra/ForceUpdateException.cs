/*
 * Error reply with the fixed code -702, carrying the request URI.
 */
namespace BRITEVEX.Shared.API.Infra
{
    public class ForceUpdateException : ApiResponseException
    {
        public ForceUpdateException(string uri)
            : base(uri, -702L)
        {
        }
    }
}
