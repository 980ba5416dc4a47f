/*
 * Authenticated request to buy a personal offer, carrying the store receipt or transaction token,
 * product and offer ids, source and device details. Most fields are flagged Payload for
 * serialization.
 */
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Server.Model;
using Communicator.Core.Serialization;
using BRITEVEX.Shared.API.Model.Auth;

namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    public class PurchaseOfferRequest : AuthenticatedRequestBase
	{
		[DataMember(SerializationFlags.Payload)]
		public int purchase_type;
        [DataMember(SerializationFlags.Payload)]
        public string transaction_token;
        [DataMember(SerializationFlags.Payload)]
        public string receipt_data;
        [DataMember(SerializationFlags.Payload)]
        public string product_id;
        [DataMember(SerializationFlags.Payload)]
        public TransactionSourceType transaction_source_type_id;
        [DataMember(SerializationFlags.Payload)]
        public int in_app_message_id;
        /// <summary>
        /// platform_type_id is a byte here, so it holds 0 through 255, while the other offer
        /// requests declare it as int.
        /// </summary>
        [DataMember(SerializationFlags.Payload)]
        public byte platform_type_id;
        [DataMember(SerializationFlags.Payload)]
        public string udid;
        [DataMember(SerializationFlags.Payload)]
        public long offer_id;
        /// <summary>
        /// device_id defaults to 0 and is sent as 0 unless the caller sets it.
        /// </summary>
        [DataMember(SerializationFlags.Payload)]
        public int device_id = 0;
        [DataMember(SerializationFlags.Payload)]
        public int tz;
        [DataMember(SerializationFlags.Payload)]
        public string os;
        [DataMember(SerializationFlags.Payload)]
        public string device;
        [DataMember(SerializationFlags.Payload)]
        public string ver;
        [DataMember(SerializationFlags.Payload)]
        public string carrier;
        [DataMember(SerializationFlags.Payload)]
        public ClientType client_type_id;
        /// <summary>
        /// user_sn_id and guid have no DataMember attribute, unlike every field above them, so
        /// whether they are sent depends on how the serializer treats unattributed fields.
        /// </summary>
        public string user_sn_id;
        public string guid;        
	}
}
