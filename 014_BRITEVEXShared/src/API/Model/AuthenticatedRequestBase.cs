/*
 * Request base carrying user and session identifiers; each of the three has a snake_case and a
 * camelCase field, set independently.
 */
namespace BRITEVEX.Shared.API.Model
{
    public abstract class AuthenticatedRequestBase : RequestBase
    {
        public string user_id;
        public string userId;
        public string session_id;
        public string sessionId;
        public string user_sn_id;
        public string userSnId;
    }
}
