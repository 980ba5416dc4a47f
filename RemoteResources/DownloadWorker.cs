using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace RemoteResources
{
    /// <summary>
    /// Fetches one URL into a stream over HTTP, resuming at an offset with a range request.
    /// </summary>
    public class DownloadWorker
    {
        private const int ChunkSize = 1024 * 1024;

        private const int BufferSize = 64 * 1024;

        private readonly DownloadWorkerSettings _settings;

        private readonly Func<HttpClient> _getClient;

        public DownloadWorker(DownloadWorkerSettings settings, Func<HttpClient> getClient)
        {
            _settings = settings;
            _getClient = getClient;
        }

        /// <summary>
        /// Writes the body from offset on and returns the stream's final length. A server that
        /// ignores the range sends the whole file, which then replaces what was stored. progress
        /// gets the position and the total length, -1 while unknown.
        /// </summary>
        public async Task<long> Download(string url, Stream output, long offset, Action<long, long> progress, CancellationToken token)
        {
            using (var client = _getClient())
            {
                client.Timeout = _settings.HttpTimeout;
                var position = offset;
                output.SetLength(position);
                output.Position = position;

                while (true)
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, url);
                    if (_settings.ChunkedDownload)
                    {
                        request.Headers.Range = new RangeHeaderValue(position, position + ChunkSize - 1);
                    }
                    else if (position > 0)
                    {
                        request.Headers.Range = new RangeHeaderValue(position, null);
                    }

                    using (var response = await Send(client, request, url, token))
                    {
                        var partial = response.StatusCode == HttpStatusCode.PartialContent;
                        if (!partial)
                        {
                            position = 0;
                            output.SetLength(0);
                            output.Position = 0;
                        }

                        var total = (partial ? response.Content.Headers.ContentRange?.Length : response.Content.Headers.ContentLength) ?? -1;
                        progress(position, total);

                        var start = position;
                        position = await Copy(response, output, position, total, progress, token);

                        if (!partial || !_settings.ChunkedDownload || (total >= 0 ? position >= total : position - start < ChunkSize))
                        {
                            return position;
                        }
                    }
                }
            }
        }

        private async Task<HttpResponseMessage> Send(HttpClient client, HttpRequestMessage request, string url, CancellationToken token)
        {
            HttpResponseMessage response;
            try
            {
                response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token);
            }
            catch (OperationCanceledException e) when (!token.IsCancellationRequested)
            {
                throw new RemoteResourceException(string.Format("Request to {0} timed out", url), e);
            }
            catch (HttpRequestException e)
            {
                throw new RemoteResourceException(string.Format("Request to {0} failed", url), e);
            }

            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            var status = response.StatusCode;
            response.Dispose();
            if (status == HttpStatusCode.NotFound)
            {
                throw new RemoteResourceMissingException(string.Format("Remote resource {0} not found", url));
            }
            throw new RemoteResourceException(string.Format("Request to {0} failed with status {1}", url, (int)status));
        }

        private async Task<long> Copy(HttpResponseMessage response, Stream output, long position, long total, Action<long, long> progress, CancellationToken token)
        {
            var buffer = new byte[BufferSize];
            using (var input = await response.Content.ReadAsStreamAsync(token))
            using (_settings.ForceCancelReadOnTokenCancel ? token.Register(input.Dispose) : default(CancellationTokenRegistration))
            {
                while (true)
                {
                    int read;
                    using (var readCancellation = CancellationTokenSource.CreateLinkedTokenSource(token))
                    {
                        if (_settings.SetReadTimeout)
                        {
                            readCancellation.CancelAfter(_settings.ReadTimeout);
                        }

                        try
                        {
                            read = await input.ReadAsync(buffer, 0, buffer.Length, readCancellation.Token);
                        }
                        catch (Exception) when (token.IsCancellationRequested)
                        {
                            throw new OperationCanceledException(token);
                        }
                        catch (OperationCanceledException e)
                        {
                            throw new RemoteResourceException(string.Format("Reading {0} timed out", response.RequestMessage.RequestUri), e);
                        }
                        catch (IOException e)
                        {
                            throw new RemoteResourceException(string.Format("Reading {0} failed", response.RequestMessage.RequestUri), e);
                        }
                    }

                    if (read == 0)
                    {
                        return position;
                    }

                    await output.WriteAsync(buffer, 0, read, token);
                    position += read;
                    progress(position, total);
                }
            }
        }
    }
}
