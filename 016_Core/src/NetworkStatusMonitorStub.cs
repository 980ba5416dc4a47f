/*
 * Network monitor that always reports a fast non-metered connection; Check does nothing and the
 * status is fixed at construction.
 */
using Core.Network;

namespace Core
{
    public class NetworkStatusMonitorStub : INetworkStatusMonitor
    {
        public NetworkStatus Status
        {
            get { return _status; }
        }

        public void Check()
        {
        }

        private NetworkStatus _status = new NetworkStatus(NetworkConnection.NonMetered, true);
        public event System.Action<NetworkStatus, NetworkStatus> Changed = delegate { };
    }
}
