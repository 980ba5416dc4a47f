/*
 * Collection states of a received friend gift; Uncollected aliases NotCollected (0), and explicit
 * numbering resumes at Answered = 4, right after UnderCollect (3).
 */
namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    public enum FriendGiftCollectState : int
    {
        NotCollected,

        Collected,

        Rejected,

        UnderCollect,

        Uncollected = NotCollected,

        Answered = 4,

        NotAvailable = 5,

        NotCollectable = 6,

        Rewarded = 7
    }
}
