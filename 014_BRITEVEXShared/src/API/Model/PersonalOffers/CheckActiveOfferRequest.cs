/*
 * Authenticated request asking about an active offer; platform_type_id and device_id stay 0 unless
 * set.
 */
using BRITEVEX.Shared.Server.Model;
using Communicator.Core.Serialization;
using BRITEVEX.Shared.API.Model.Auth;

namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class CheckActiveOfferRequest : AuthenticatedRequestBase
    {
        public ClientType client_type_id;
        public int platform_type_id = 0;
        public int device_id = 0;
        /// <summary>
        /// Only udid carries the QueryParameter flag; the other fields have no DataMember
        /// attribute.
        /// </summary>
        [DataMember(SerializationFlags.QueryParameter)]
        public string udid;
        public string user_sn_id;
    }
}
