/*
 * Error-only shape of client API replies: two codes and no payload field.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class ClientApiServerErrorResponseDto<T>
    {
        public long code;
        public long resultCode;
    }
}
