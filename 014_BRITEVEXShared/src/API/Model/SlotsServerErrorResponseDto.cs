/*
 * Error shape of main server replies: a top-level code or a service message.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class SlotsServerErrorResponseDto<T>
    {
        public long? code;
        public ServiceMessage service;
    }
}
