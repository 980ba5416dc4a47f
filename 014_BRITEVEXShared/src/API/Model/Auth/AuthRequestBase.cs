/*
 * Holds the device and client fields shared by login requests, each flagged as Payload for
 * serialization; SocialLoginRequest and StandaloneLoginRequest derive from it. It also implements
 * IDeviceIdentification through explicit, write-only properties that store into the public fields.
 * Code holding the request as IDeviceIdentification can therefore fill seven identifiers without
 * knowing this type. Every other field has to be set directly on the request.
 */
using Communicator.Core.Serialization;
using BRITEVEX.Shared.Server.Model;

namespace BRITEVEX.Shared.API.Model.Auth
{
    /// <summary>
    /// Abstract, so it is only sent through a subclass; both subclasses shown add their own cmd
    /// value when SHARED is defined.
    /// </summary>
    public abstract class AuthRequestBase : RequestBase, IDeviceIdentification
    {
        [DataMember(SerializationFlags.Payload)]
        public string udid;
        [DataMember(SerializationFlags.Payload)]
        public string guid;
        [DataMember(SerializationFlags.Payload)]
        public string id_for_vendor;
        [DataMember(SerializationFlags.Payload)]
        public string identifier_for_advertising;
        [DataMember(SerializationFlags.Payload)]
        public string mac_address;
        [DataMember(SerializationFlags.Payload)]
        public string o_uid;
        [DataMember(SerializationFlags.Payload)]
        public string android_id;
        [DataMember(SerializationFlags.Payload)]
        public string os;
        [DataMember(SerializationFlags.Payload)]
        public string apps_flyer_id;
        [DataMember(SerializationFlags.Payload)]
        public string device;
        [DataMember(SerializationFlags.Payload)]
        public string footprint;
        [DataMember(SerializationFlags.Payload)]
        public byte platform;        
        [DataMember(SerializationFlags.Payload)]
        public byte client_type_id;
        [DataMember(SerializationFlags.Payload)]
        public string app_version;
        [DataMember(SerializationFlags.Payload)]
        public string ch;
        [DataMember(SerializationFlags.Payload)]
        public string src;
        [DataMember(SerializationFlags.Payload)]
        public string cmp;
        [DataMember(SerializationFlags.Payload)]
        public string afp;
        [DataMember(SerializationFlags.Payload)]
        public string crt;
        [DataMember(SerializationFlags.Payload)]
        public string p1;
        [DataMember(SerializationFlags.Payload)]
        public string p2;
        [DataMember(SerializationFlags.Payload)]
        public string p3;
        [DataMember(SerializationFlags.Payload)]
        public string link;
        [DataMember(SerializationFlags.Payload)]
        public string link_type;

        /// <summary>
        /// Each explicit property has a setter and no getter, so a value written through the
        /// interface can be read back only from the field.
        /// </summary>
        string IDeviceIdentification.Udid
        {
            set { udid = value; }
        }

        string IDeviceIdentification.Guid
        {
            set { guid = value; }
        }

        string IDeviceIdentification.IdForVendor
        {
            set { id_for_vendor = value; }
        }

        /// <summary>
        /// IdForAdvertiser writes identifier_for_advertising; the property and field names differ
        /// here.
        /// </summary>
        string IDeviceIdentification.IdForAdvertiser
        {
            set { identifier_for_advertising = value; }
        }

        string IDeviceIdentification.AndroidId
        {
            set { android_id = value; }
        }

        string IDeviceIdentification.MacAddress
        {
            set { mac_address = value; }
        }

        /// <summary>
        /// Fields with no interface member, such as os, apps_flyer_id, footprint or the link
        /// fields, stay null or 0 unless set directly.
        /// </summary>
        string IDeviceIdentification.OUid
        {
            set { o_uid = value; }
        }           
    }
}
