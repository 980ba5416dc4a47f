using Android.Content;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Android.Common
{
    public class AndroidIdService : AndroidIdServiceBase
    {
        public AndroidIdService(Context context, IDeviceInfo deviceInfo, AppSettings appSettings)
            : base(context, deviceInfo, appSettings)
        {
        }
    }
}
