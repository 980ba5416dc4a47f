/*
 * Host and port of a configured proxy.
 */
namespace Core.Network
{
    public class ProxyStatus
    {
        public readonly string Host;
        public readonly int Port;

        public ProxyStatus(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public bool IsEnabled
        {
            // Needs a non-empty host and a port other than -1; ("", 8080) and ("h", -1) are both
            // disabled.
            get { return !string.IsNullOrEmpty(Host) && Port != -1; }
        }
    }
}
