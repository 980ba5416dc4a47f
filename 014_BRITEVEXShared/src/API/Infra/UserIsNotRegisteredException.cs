/*
 * Copies only the wrapped exception's message, so Uri stays null and ErrorCode stays 0.
 */
namespace BRITEVEX.Shared.API.Infra
{
    public class UserIsNotRegisteredException : ApiResponseException
    {
        public UserIsNotRegisteredException(ApiResponseException ex) : base(ex.Message)
        {
        }
    }
}
