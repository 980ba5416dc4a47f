/*
 * Result of parsing a reply. Only the data-only constructor marks success, and then ErrorCode is
 * 0; the failure constructors may or may not keep the payload.
 */
namespace BRITEVEX.Shared.API.Infra
{
    public class UniformResponse<T>
    {
        public UniformResponse(long errorCode)
        {
            ErrorCode = errorCode;
            IsSuccessful = false;
        }

        public UniformResponse(T data, long errorCode)
        {
            Data = data;
            ErrorCode = errorCode;
            IsSuccessful = false;
        }

        public UniformResponse(T data)
        {
            Data = data;
            IsSuccessful = true;
        }

        public T Data { get; private set; }
        public bool IsSuccessful { get; private set; }
        public long ErrorCode { get; private set; }
    }
}
