/*
 * Exposes SMS, e-mail and WhatsApp sharing to shared code by building Android intents and
 * launching them from the held activity. Each send method fills in an intent and passes it to one
 * private launcher. That launcher ignores the case where no app can handle the intent, so callers
 * get neither an error nor a result. The Can… properties let callers decide which options to offer
 * before sending: SMS depends on the telephony network operator, WhatsApp on its package being
 * installed, and e-mail is always reported as available.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Telephony;

namespace BRITEVEX.Android.Common
{
    internal class AndroidTextCommunicator : SF.Common.Env.ITextCommunicator
    {
        private const string WhatsAppPackageName = "com.whatsapp";

        private readonly Activity _activity;

        public AndroidTextCommunicator(Activity activity)
        {
            _activity = activity;
        }
        
        public void SendSms(string text)
        {
            // ACTION_VIEW with the SMS/MMS directory type and an sms_body extra opens a messaging
            // compose screen with the text filled in and no recipient set.
            var intent = new Intent(Intent.ActionView);
            intent.PutExtra("sms_body", text);
            intent.SetType("vnd.android-dir/mms-sms");
            
            StartActivity(intent);
        }

        public void SendEmail(string title, string body)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraSubject, title);
            intent.PutExtra(Intent.ExtraText, body);
            intent.SetType("message/rfc822");
            
            StartActivity(intent);
        }

        public void SendWhatsApp(string message)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraText, message);
            intent.SetType("text/plain");
            // Restricting the intent to the WhatsApp package skips the chooser; if that package is
            // absent, the launcher's catch swallows the failure.
            intent.SetPackage(WhatsAppPackageName);
            
            StartActivity(intent);
        }

        public bool CanSendSms
        {
            get
            {
                var manager = (TelephonyManager)_activity.GetSystemService(Context.TelephonyService);               
                // The check only asks whether an operator name is reported; it does not look for
                // any app that can handle the SMS intent.
                return !string.IsNullOrWhiteSpace(manager.NetworkOperatorName);
            }
        }

        public bool CanSendEmail => true;
        public bool IsWhatsAppSupported => true;

        public bool CanSendWhatsApp => IsAppInstalled(WhatsAppPackageName);

        /// <summary>
        /// ActivityNotFoundException is swallowed, so a send with no matching app simply does
        /// nothing.
        /// </summary>
        private void StartActivity(Intent intent)
        {
            try
            {
                _activity.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
            }
        }

        private bool IsAppInstalled(string uri)
        {
            var pm = _activity.PackageManager;
            try
            {
                // Only the package's existence matters: the returned info is discarded, and
                // NameNotFoundException is what signals that the package is absent.
                pm.GetPackageInfo(uri, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }
    }
}
