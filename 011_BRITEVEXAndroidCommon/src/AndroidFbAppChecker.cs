/*
 * Reports whether the Facebook app package is installed and enabled by asking the activity's
 * package manager, without awaiting anything.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using BRITEVEX.Shared.FbAppChecker;

namespace BRITEVEX.Android.Common
{
    public class AndroidFbAppChecker : IFacebookAppChecker
    {
        private readonly Activity _context;

        public AndroidFbAppChecker(Activity context)
        {
            _context = context;
        }

        public async Task<bool> IsAppInstalled()
        {
            try
            {
                // Flag 0 asks for no extra metadata; an app that is installed but disabled yields
                // false through Enabled, and a missing package throws NameNotFoundException.
                return _context.PackageManager.GetApplicationInfo("com.facebook.katana",
                                                                  0).Enabled;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }
    }
}
