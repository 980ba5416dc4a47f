/*
 * Bundles a server session with its user info response; both readonly fields are set once in the
 * constructor and never change.
 */
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Server.Model;

namespace BRITEVEX.Shared.Login
{
    public class AccountInfo
    {
        public readonly ServerSession Session;
        public readonly GetUserInfoResponse UserInfo;

        public AccountInfo(ServerSession session, GetUserInfoResponse userInfo)
        {
            Session = session;
            UserInfo = userInfo;
        }
    }
}
