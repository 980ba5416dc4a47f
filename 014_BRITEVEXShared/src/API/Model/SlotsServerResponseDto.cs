/*
 * Main server envelope pairing the payload with a service message that carries codes.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class SlotsServerResponseDto<T>
    {
        public T result;
        public ServiceMessage service;
    }
}
