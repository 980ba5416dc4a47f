/*
 * Parameters for the tiers_info.do call. cmd is a const and therefore static, so Json.NET does not
 * write it into the payload the way it writes the readonly instance cmd fields elsewhere.
 */
using Newtonsoft.Json.Linq;

namespace BRITEVEX.Shared.API.Model.Lobby
{
    public class GetTiersInfoRequest
    {
        public const string cmd = "tiers_info.do";
        public string session_id;
        public string id_for_vendor;
        public string user_sn_id;
        public string user_id;
        public string mac_address;
    }
}
