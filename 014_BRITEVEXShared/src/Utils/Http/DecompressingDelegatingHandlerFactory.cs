/*
 * Supplies the decompressing handler for an HTTP pipeline. Each Create call wraps the given inner
 * handler in a new CompressedHttpClientHandler, and all of them share the one settings provider.
 */
using System.Net.Http;
using Core.Http;

namespace BRITEVEX.Shared.Utils.Http
{
    public class DecompressingDelegatingHandlerFactory : IDelegatingHandlerFactory
    {
        private readonly IHttpSettingsProvider _httpSettingsSource;

        public DecompressingDelegatingHandlerFactory(IHttpSettingsProvider httpSettingsSource)
        {
            _httpSettingsSource = httpSettingsSource;
        }

        public DelegatingHandler Create(HttpMessageHandler innerHandler)
        {
            return new CompressedHttpClientHandler(innerHandler, _httpSettingsSource);
        }
    }
}
