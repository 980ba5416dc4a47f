/*
 * Send states of a friend gift; many names are aliases sharing values, such as Sent 1, Send 2,
 * Failed 3, and Blocked 4.
 */
namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    public enum FriendGiftSendState : int
    {
        NotSent,

        SentToday,

        SentNow,

        SendingFailed,

        LimitIsReached,

        NotSentToday = NotSent,

        Send = SentNow,

        Sent = SentToday,

        PlayerLimitReached = LimitIsReached,

        Blocked = LimitIsReached,

        Failed = SendingFailed,

        Undefined = 5
    }
}
