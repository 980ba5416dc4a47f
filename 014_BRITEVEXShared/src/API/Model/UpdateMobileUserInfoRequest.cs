/*
 * Authenticated request carrying device identifiers under their wire field names. It also
 * implements IDeviceIdentification through write-only explicit setters, so code holding only that
 * interface can fill the fields. Each setter writes exactly one field.
 */
using BRITEVEX.Shared.API.Model.Auth;

namespace BRITEVEX.Shared.API.Model
{
    public class UpdateMobileUserInfoRequest : AuthenticatedRequestBase, IDeviceIdentification
    {
        public readonly string cmd = "UPDATE_MOBILE_USER_INFO";

        public string udid;
        public string guid;
        public string id_for_vendor;
        public string identifier_for_advertising;
        public string mac_address;
        public string o_uid;

        /// <summary>
        /// vendor_id and supplier_id have no interface setter and can only be assigned directly.
        /// </summary>
        public string android_id;
        public string vendor_id;
        public string supplier_id;

        #region IDeviceIdentification

        string IDeviceIdentification.Udid
        {
            set { udid = value; }
        }

        string IDeviceIdentification.Guid
        {
            set { guid = value; }
        }

        /// <summary>
        /// Writes id_for_vendor, not vendor_id.
        /// </summary>
        string IDeviceIdentification.IdForVendor
        {
            set { id_for_vendor = value; }
        }

        /// <summary>
        /// IdForAdvertiser writes identifier_for_advertising.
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

        string IDeviceIdentification.OUid
        {
            set { o_uid = value; }
        }

        #endregion
    }
}
