/*
 * Authenticated request reporting a triggered event, with trigger type, credential type, game type
 * and device and client details.
 */
using BRITEVEX.Shared.Server.Model;
using Communicator.Core.Serialization;
using BRITEVEX.Shared.API.Model.Auth;

namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
	public class HandleTriggeredEventRequest : AuthenticatedRequestBase
    {
        public TriggerType trigger_type;
        public CredentialType sn_type;
		public int game_type;
		/// <summary>
		/// offer_ids is one string rather than an array, so any list of ids travels inside it.
		/// </summary>
		public string offer_ids;
        public int deviceId;
        public int platform_type_id = 0;
        public ClientType client_type_id;
        [DataMember(SerializationFlags.QueryParameter)]
        public string udid;
        public string user_sn_id;
    }
}
