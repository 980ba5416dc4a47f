using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SF.Common.Network
{
    /// <summary>
    /// Downloads images over HTTP and keeps the bytes in memory, so each address is fetched once
    /// unless the caller asks to skip the cache.
    /// </summary>
    public class WebImageLoader
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("WebImageLoader");

        private readonly HttpClient _client;
        private readonly ConcurrentDictionary<string, byte[]> _cache = new ConcurrentDictionary<string, byte[]>();

        public WebImageLoader()
        {
            _client = new HttpClient();
        }

        /// <summary>
        /// Null when there is no address or the download fails.
        /// </summary>
        public async Task<Stream> Load(string url, CancellationToken token = default, bool useCache = true)
        {
            byte[] data;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (useCache && _cache.TryGetValue(url, out data))
            {
                return new MemoryStream(data, false);
            }
            Log.Debug("Loading '{0}'", url);
            try
            {
                using (var response = await _client.GetAsync(url, token).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Log.Warn("Unable to load '{0}': {1}", url, ex.Message);
                return null;
            }
            _cache[url] = data;
            return new MemoryStream(data, false);
        }
    }

    public class NetworkConnectionInfo
    {
        public NetworkConnectionInfo(Core.Network.NetworkConnection networkConnection)
        {
            NetworkConnection = networkConnection;
        }

        public Core.Network.NetworkConnection NetworkConnection { get; }

        public override string ToString()
        {
            return NetworkConnection.ToString();
        }
    }

    /// <summary>
    /// The device's connection; Changed is raised when it comes or goes.
    /// </summary>
    public interface INetworkConnectionManager
    {
        /// <summary>
        /// Raised with the previous and the new connection.
        /// </summary>
        event Action<NetworkConnectionInfo, NetworkConnectionInfo> Changed;

        /// <summary>
        /// Raised with the new proxy host and port.
        /// </summary>
        event Action<string, int> ProxyChanged;

        NetworkConnectionInfo ConnectionInfo { get; }

        Task<bool> CheckConnection();
    }
}
