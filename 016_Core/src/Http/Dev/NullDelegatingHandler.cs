/*
 * Forwards requests to the inner handler and returns its responses unchanged.
 */
using System.Net.Http;

namespace Core.Http.Dev
{
    public class NullDelegatingHandler : DelegatingHandler
    {
        public NullDelegatingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }
    }
}
