/*
 * Holds the identity of a server session, built only through two factories. The standalone factory
 * leaves UserSnId null, while the social factory also sets it.
 */
namespace BRITEVEX.Shared.Server.Model
{
    public class ServerSession
    {
        /// <summary>
        /// A private constructor forces every instance through CreateStandalone or CreateSocial.
        /// </summary>
        private ServerSession()
        {
        }

        public string UserSnId { get; set; }
        public string UserId { get; set; }
        public string SessionId { get; set; }
        public ClientType ClientType { get; set; }

        public static ServerSession CreateStandalone(string userId, string sessionId, ClientType standaloneClientType)
        {
            return new ServerSession { UserId = userId, SessionId = sessionId, ClientType = standaloneClientType };
        }

        public static ServerSession CreateSocial(string userId, string sessionId, string userSnId,
            ClientType standaloneClientType)
        {
            return new ServerSession
            {
                UserId = userId,
                SessionId = sessionId,
                UserSnId = userSnId,
                ClientType = standaloneClientType
            };
        }
    }
}
