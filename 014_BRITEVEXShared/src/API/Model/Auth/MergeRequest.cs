using Communicator.Core.Serialization;
using BRITEVEX.Shared.Server.Model;
using System;

namespace BRITEVEX.Shared.API.Model.Auth
{
    public class MergeRequest : AuthenticatedRequestBase, IDeviceIdentification
    {
#if SHARED
        public readonly string cmd = "ASSOCIATION";
#endif
        public string udid;
        public string guid;
        public string id_for_vendor;
        public string identifier_for_advertising;
        public string mac_address;
        public string o_uid;
        public string android_id;
        public string device;
        public string access_token;
        public string target_id;
        public int target_account_type;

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

        string IDeviceIdentification.OUid
        {
            set { o_uid = value; }
        }
    }
}
