/*
 * Fills device identification for the API and derives a cached device id string. The id comes from
 * the hardware serial, the Android ID, or the app's stored GUID, in that order of preference. The
 * chosen value goes through a digit-wise transform and gets a one-character prefix naming its
 * source. Subclasses can override FillIdentificationAsync, and CalculateFootprint reports the id
 * from IDeviceInfo rather than GetUdid.
 */
using BRITEVEX.Shared.API;
using System.Threading.Tasks;
using System.Text;
using System.Globalization;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.API.Model.Auth;
	using BRITEVEX.Shared.Settings;
	using Android.Content;
	using Android.Provider;

	namespace BRITEVEX.Android.Common
{
    public abstract class AndroidIdServiceBase : IIdService
    {
        protected static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("IdService");

        readonly IDeviceInfo _deviceInfo;
        protected readonly Context Context;
        readonly AppSettings _appSettings;

        public AndroidIdServiceBase(Context context, IDeviceInfo deviceInfo, AppSettings appSettings)
        {
            _appSettings = appSettings;
            Context = context;
            _deviceInfo = deviceInfo;
        }

        public virtual async Task FillIdentificationAsync(IDeviceIdentification identification)
        {
            identification.Udid = _deviceInfo.DeviceUniqueIdentifier;
		    identification.AndroidId = Settings.Secure.GetString(Context.ContentResolver, Settings.Secure.AndroidId);
        }

        string _udid;
        /// <summary>
        /// Source prefixes: 1 for the serial, 2 for the Android ID, 3 for the settings GUID.
        /// </summary>
        string SERIAL_NO = "1";
        string ANDROID_ID = "2";
        string GENERATED_ID = "3";
        public string GetUdid()
        {
            // Computed once per instance and then cached; a source that is null, empty or shorter
            // than 10 characters is skipped in favour of the next one.
            if (_udid == null)
            {
                var androidId = Settings.Secure.GetString(Context.ContentResolver, Settings.Secure.AndroidId);
                var serialNumber = global::Android.OS.Build.Serial;

				string encryptedPart;

				if (!string.IsNullOrEmpty (serialNumber) && serialNumber.Length >= 10) {
					encryptedPart = EncryptUDID (serialNumber);
					_udid = SERIAL_NO+encryptedPart;
				} else if (!string.IsNullOrEmpty (androidId) && androidId.Length >= 10) {
					encryptedPart = EncryptUDID (androidId);
					_udid = ANDROID_ID + encryptedPart;
				} else {
					encryptedPart = EncryptUDID (_appSettings.Guid);
					_udid = GENERATED_ID + encryptedPart;
				}
            }
            return _udid;
        }

        /// <summary>
        /// After upper-casing, each hex digit has its position added mod 16; the high two bits
        /// xored with 2 become the low bits and the low two bits xored with 1 become the high bits,
        /// and the result is written in decimal, while non-hex characters are dropped. E.g. 'A' at
        /// position 0: 10, then (10&gt;&gt;2)^2 = 0 and ((10&amp;3)^1)&lt;&lt;2 = 12, giving "12".
        /// </summary>
        string EncryptUDID(string value)
        {
            var encryptedPart = new StringBuilder();
            value = value.ToUpper();
            for (int i = 0; i < value.Length; i++)
            {
                var ch = value[i];
                string code = string.Empty;
                if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'F'))
                {
                    int val = int.Parse(ch.ToString(), NumberStyles.HexNumber);
                    val = (val + i) & 0xf;
                    val = ((val >> 2) ^ 0x2) | (((val & 0x3) ^ 0x1) << 2);
                    code = val.ToString();
                }
                encryptedPart.Append(code.ToUpper());
            }
            return encryptedPart.ToString();
        }

        public string CalculateFootprint()
        {
            return string.Format("udid={0}", _deviceInfo.DeviceUniqueIdentifier);
        }
    }
}
