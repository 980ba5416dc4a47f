/*
 * Shared constants for the communicator's TCP connection: the port number and the timeout and
 * retry settings.
 */
namespace Communicator.Core {
    public static class Networking {
        public static readonly int TcpPort = 6868;
        public static readonly int ConnectionTimeout = 1000;
        public static readonly int Retries = 15;
        public static readonly int RetryTimeout = 2000;
        public static readonly int ClientIOTimeout = 100000;
    }
}
