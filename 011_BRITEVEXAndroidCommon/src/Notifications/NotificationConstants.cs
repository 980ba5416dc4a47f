namespace BRITEVEX.Android.Common.Notifications
{
    using global::Android.Content;

    /// <summary>
    /// <para> Notification constants. </para>
    /// </summary>
    public static class NotificationConstants
    {
        /// <summary>
        /// <para> Local message intent class. </para>
        /// </summary>
        public const string IntentPushMessage = "@PACKAGE_NAME@.intent.PUSH_RECEIVED";

        /// <summary>
        /// <para> Gets the package notification intent class. </para>
        /// </summary>
        /// <param name="context"> An <see cref="Context"/>. </param>
        /// <returns> A solution to get the launch class under each distributions. </returns>
        public static string GetNotificationIntentClass(Context context)
        {
            // Depends on the package declaring a launcher activity. Without one,
            // GetLaunchIntentForPackage returns null and this line throws.
            return context.PackageManager.GetLaunchIntentForPackage(context.PackageName).Component.ClassName;
        }

        /// <summary>
        /// <para> Gets the package notification intent. Varies according to the AppName. </para>
        /// </summary>
        /// <param name="context"> An <see cref="Context"/>. </param>
        /// <returns> The notification identifier. </returns>
        public static string GetIntentPushMessage(Context context)
        {
            // For example, package "a.b" gives "a.b.intent.PUSH_RECEIVED".
            return IntentPushMessage.Replace("@PACKAGE_NAME@", context.PackageName);
        }
    }
}
