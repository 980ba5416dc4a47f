/*
 * Authenticated request with a fixed cmd; the caller fills the user, version, client type and
 * wanted features fields.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class GetFeaturesRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "get_available_features.do";
        public string user_sn_id;
        public string version;
        public string client_version;
        public int client_type_id;
        public string wanted_features;
    }
}
