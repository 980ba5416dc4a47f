/*
 * Adds optional response compression to an HttpClient pipeline. On each request it reads the
 * current settings from the provider. When compression is enabled, it advertises deflate and gzip
 * and then replaces a compressed response body with a decoding wrapper from CompressedHttpContent.
 * When compression is disabled, the request goes straight to the inner handler and the response
 * comes back untouched.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Core.Http;

namespace BRITEVEX.Shared.Utils.Http
{
    public class CompressedHttpClientHandler : DelegatingHandler
    {
        private readonly IHttpSettingsProvider _httpSettingsSource;

        public CompressedHttpClientHandler(HttpMessageHandler innerHandler, IHttpSettingsProvider httpSettingsSource)
            : base(innerHandler)
        {
            _httpSettingsSource = httpSettingsSource;
        }

        /// <summary>
        /// The settings are fetched from the provider on every access, so a provider that returns
        /// changed settings takes effect on the next request.
        /// </summary>
        private HttpSettings Settings
        {
            get { return _httpSettingsSource.GetHttpSettings(); }
        }

        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (Settings.IsCompressionEnabled)
            {
                request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
                request.Headers.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));

                var response = await base.SendAsync(request, cancellationToken);

                // Deflate is checked before gzip. The wrapper copies the original content headers,
                // so Content-Encoding still names the compression even though the body is now
                // decoded.
                if (response.Content.Headers.ContentEncoding.Contains("deflate"))
                {
                    var responseStream = await response.Content.ReadAsStreamAsync();
                    response.Content = new DeflateHttpContent(responseStream, response.Content.Headers);
                }
                else if (response.Content.Headers.ContentEncoding.Contains("gzip"))
                {
                    var responseStream = await response.Content.ReadAsStreamAsync();
                    response.Content = new GZipHttpContent(responseStream, response.Content.Headers);
                }

                return response;
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
