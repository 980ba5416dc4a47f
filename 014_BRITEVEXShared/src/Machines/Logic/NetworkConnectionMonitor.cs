/*
 * Keeps the remote resource manager's download mode in step with the device's network connection.
 * The constructor attaches a handler to the connection manager's Changed event, asks for an
 * immediate connection check, and weakly subscribes to app-resume events so that each resume asks
 * for another check. Each reported change maps the new connection kind to a DownloadMode and
 * passes it to SwitchDownloadMode. Dispose detaches only the Changed handler.
 */
using System;
using SF.Common.Network;
using RemoteResources;
using BRITEVEX.Shared.Utils;
using Core.Network;

namespace BRITEVEX.Shared.Machines.Logic
{
    public class NetworkConnectionMonitor : IDisposable
    {
        private readonly INetworkConnectionManager _networkConnectionManager;
        private readonly Evtero.Game _game;
        private readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;

        public NetworkConnectionMonitor(INetworkConnectionManager networkConnectionManager, Evtero.Game game, IRemoteResourceManager<int, RemoteResource> remoteResourceManager, RootEventAggregator eventAggregator)
        {
            _networkConnectionManager = networkConnectionManager;
            _game = game;
            _remoteResourceManager = remoteResourceManager;

            _networkConnectionManager.Changed += OnNetworkConnectionManagerChanged;
            // The handler is attached before this check so that a change raised by the check is
            // not missed.
            _networkConnectionManager.CheckConnection();
            eventAggregator.AppResumed.WeakSubscribe(this, (o, v) => o.OnAppResumed());
        }

        void OnAppResumed()
        {
            _networkConnectionManager.CheckConnection();
        }

        public void Dispose()
        {
            _networkConnectionManager.Changed -= OnNetworkConnectionManagerChanged;
        }

        private void OnNetworkConnectionManagerChanged(NetworkConnectionInfo previous, NetworkConnectionInfo current)
        {
            _remoteResourceManager.SwitchDownloadMode(ToDownloadMode(current.NetworkConnection));
        }

        /// <summary>
        /// Each of the three known connection kinds maps to the download mode of the same kind. Any
        /// other value throws ArgumentOutOfRangeException, and that exception propagates out of the
        /// Changed handler.
        /// </summary>
        private DownloadMode ToDownloadMode(NetworkConnection connection)
        {
            switch (connection)
            {
                case NetworkConnection.None:
                    return DownloadMode.None;
                case NetworkConnection.WiFi:
                    return DownloadMode.Wifi;
                case NetworkConnection.Mobile:
                    return DownloadMode.Mobile;
                default:
                    throw new ArgumentOutOfRangeException("connection");
            }
        }
    }
}
