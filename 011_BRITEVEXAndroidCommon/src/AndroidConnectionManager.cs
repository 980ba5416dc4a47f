using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Android.Content;
using Core.Network;
using SF.Common.Network;

namespace BRITEVEX.Android.Common
{
    /// <summary>
    /// Follows the device's network: Changed is raised when it comes or goes, ProxyChanged when the
    /// system proxy differs after an address change.
    /// </summary>
    public class AndroidConnectionManager : INetworkConnectionManager, IDisposable
    {
        private readonly Context _context;
        private readonly object _sync = new object();
        private NetworkConnectionInfo _connectionInfo;
        private Tuple<string, int> _proxy;

        public event Action<NetworkConnectionInfo, NetworkConnectionInfo> Changed = (p, c) => { };
        public event Action<string, int> ProxyChanged = (h, p) => { };

        public AndroidConnectionManager(Context context)
        {
            _context = context;
            _connectionInfo = ReadConnection();
            _proxy = GetProxySettings(context);
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
        }

        public NetworkConnectionInfo ConnectionInfo
        {
            get { return _connectionInfo; }
        }

        /// <summary>
        /// The system proxy's host, or null, and its port, or -1.
        /// </summary>
        public static Tuple<string, int> GetProxySettings(Context context)
        {
            var host = Java.Lang.JavaSystem.GetProperty("http.proxyHost");
            int port;
            if (!int.TryParse(Java.Lang.JavaSystem.GetProperty("http.proxyPort"), out port))
                port = -1;
            return Tuple.Create(host, port);
        }

        public Task<bool> CheckConnection()
        {
            Update();
            return Task.FromResult(_connectionInfo.NetworkConnection != NetworkConnection.None);
        }

        public void Dispose()
        {
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
        }

        private static NetworkConnectionInfo ReadConnection()
        {
            return new NetworkConnectionInfo(NetworkInterface.GetIsNetworkAvailable() ? NetworkConnection.NonMetered : NetworkConnection.None);
        }

        private void Update()
        {
            NetworkConnectionInfo previous;
            var current = ReadConnection();
            lock (_sync)
            {
                previous = _connectionInfo;
                _connectionInfo = current;
            }

            if (previous.NetworkConnection != current.NetworkConnection)
                Changed(previous, current);
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Update();
        }

        private void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            Update();

            var proxy = GetProxySettings(_context);
            if (!proxy.Equals(_proxy))
            {
                _proxy = proxy;
                ProxyChanged(proxy.Item1, proxy.Item2);
            }
        }
    }
}
