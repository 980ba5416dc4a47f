/*
 * Holds one local notification's title, text and numeric type, along with key-name constants and a
 * settable Id.
 */
namespace BRITEVEX.Shared.Notifications
{
    public class LocalNotificationMessage
    {
        public readonly string Title;
        public readonly string Message;
        public readonly int MessageType;

        public LocalNotificationMessage(string title, string message, int messageType)
        {
            Title = title;
            Message = message;
            MessageType = messageType;
        }

        /// <summary>
        /// Lets callers pass the enum, which is stored as its int value, so MessageType is a plain
        /// int whichever constructor ran.
        /// </summary>
        public LocalNotificationMessage(string title, string message, LocalMessageTypes messageType)
            : this(title, message, (int)messageType)
        {}


        public const string TitleKey = "Title";
        public const string MessageKey = "Message";
        public const string MessageTypeKey = "messagetype";
        /// <summary>
        /// The only mutable member; neither constructor sets it.
        /// </summary>
        public int Id { get; set; }
    }
}
