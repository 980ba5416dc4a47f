/*
 * Holds the string keys and codes that are read from notification payloads and deep links. Because
 * each value is a const, the compiler copies it into every assembly that uses it, so changing a
 * value means rebuilding those assemblies.
 */
namespace BRITEVEX.Shared.Notifications
{
    public static class Constants
    {
        public const string GalmeriaPushCouponKey = "apx_dpl";
        public const string OneSignalPushCouponKey = "one_dpl";
        public const string NotificationCustom = "custom";
        public const string GalmeriaPushKey = "galmeria_push";
        public const string NotificationCouponTokenKey = "coupon_token";
        public const string NotificationAppRequestType = "app_request_type";
        /// <summary>
        /// The deep-link codes from here down are only one to three letters long, so a new code
        /// must not repeat an existing one.
        /// </summary>
        public const string NotificationOpenFromDeeplinking = "link";
        public const string NotificationOpenPaymentPageFromDeeplinking = "pp";
        public const string NotificationOpenGiftsCollectPageFromDeeplinking = "gcp";
        public const string NotificationOpenMachineFromDeeplinking = "m";
        public const string NotificationScrollToMachineFromDeeplinking = "l";
        public const string NotificationScrollToCasinoFromDeeplinking = "c";
        public const string NotificationFbSource = "fb_source";
        public const string Notification = "notification";
        public const string NotificationUserToUser = "user_to_user";
    }
}
