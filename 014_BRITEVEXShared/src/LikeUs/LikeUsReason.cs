/*
 * Lists the triggers for a like-us prompt; None is zero, so it is also the default.
 */
namespace BRITEVEX.Shared.LikeUs
{
    public enum LikeUsReason
    {
        None = 0,
        SpinOfFortuneWins,
        TournamentsWins,
        BackToLobbyBalance,
        GiftsCollectPage,
    }
}
