/*
 * Client API reply envelope: the payload plus two independent code fields.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class ClientApiServerResponseDto<T>
    {
        public T result;
        public long code;
        public long resultCode;
    }
}
