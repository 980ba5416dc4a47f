/*
 * Error reply with the fixed code -16, carrying the request URI.
 */
namespace BRITEVEX.Shared.API.Infra
{
    public class ServerUnderMaintenanceException : ApiResponseException
    {
        public ServerUnderMaintenanceException(string uri)
            : base(uri, -16L)
        {
        }
    }
}
