using Core.Http;

namespace VDS.RPC
{
    /// <summary>
    /// Keeps the last HTTP response of an API call, whatever its status.
    /// </summary>
    public static class HttpResponseHolder
    {
        public static HttpResponse<string> LastResponse { get; private set; }

        public static void HoldResponse(HttpResponse<string> response)
        {
            LastResponse = response;
        }
    }
}
