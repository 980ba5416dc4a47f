/*
 * Immutable snapshot of the connection type and whether it counts as fast.
 */
namespace Core.Network
{
    public struct NetworkStatus
    {
        public readonly NetworkConnection Connection;
        public readonly bool IsFast;

        public NetworkStatus(NetworkConnection connection, bool isFast)
        {
            Connection = connection;
            IsFast = isFast;
        }

        public bool IsConnected
        {
            // Only NetworkConnection.None counts as disconnected.
            get { return Connection != NetworkConnection.None; }
        }

        public override string ToString()
        {
            // Speed is shown only for metered links: Metered with IsFast false gives "Metered
            // Slow", NonMetered gives "NonMetered".
            if (Connection != NetworkConnection.Metered)
            {
                return Connection.ToString();
            }
            return string.Format("{0} {1}", Connection, IsFast ? "Fast" : "Slow");
        }
    }
}
