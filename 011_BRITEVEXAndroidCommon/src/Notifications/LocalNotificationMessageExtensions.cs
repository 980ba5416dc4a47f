namespace BRITEVEX.Android.Common.Notifications
{
    using global::Android.OS;
    using BRITEVEX.Shared.Notifications;

    /// <summary>
    /// <para> Extensions to <see cref="LocalNotificationMessage"/>. </para>
    /// </summary>
    public static class LocalNotificationMessageExtensions
    {
        private const string Title = "Title";
        private const string Message = "Message";
        private const string Id = "Id";

        /// <summary>
        /// <para> Convert <see cref="LocalNotificationMessage"/>. </para>
        /// </summary>
        /// <param name="message"> Message to convert. </param>
        /// <returns> Converted bundle. </returns>
        public static Bundle ToBundle(this LocalNotificationMessage message)
        {
            if (message == null)
            {
                // Null in gives null out, with no empty bundle.
                return null;
            }

            var bundle = new Bundle();
            bundle.PutString(Title, message.Title);
            bundle.PutString(Message, message.Message);
            bundle.PutInt(Id, message.Id);
            // The key must match the one ToNotificationMessage reads.
            bundle.PutInt("messagetype", message.MessageType);

            return bundle;
        }

        /// <summary>
        /// <para> Converts bundle to <see cref="LocalNotificationMessage"/>. </para>
        /// </summary>
        /// <param name="bundle"> Bundle to convert from. </param>
        /// <returns> Convert <see cref="LocalNotificationMessage"/>  instance. </returns>
        public static LocalNotificationMessage ToNotificationMessage(this Bundle bundle)
        {
            if (bundle == null)
            {
                // Intents without extras reach here as null, and ReminderService stops when it
                // gets null back.
                return null;
            }

            // Missing keys get defaults instead of failing. Title and message become empty, type
            // becomes -1 and id becomes 0.
            return new LocalNotificationMessage(
                    bundle.GetString(Title) ?? string.Empty,
                    bundle.GetString(Message) ?? string.Empty,
                    bundle.ContainsKey("messagetype") ? bundle.GetInt("messagetype") : -1)
            {
                Id = bundle.GetInt(Id, 0)
            };
        }
    }
}
