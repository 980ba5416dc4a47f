/*
 * Dialog types with fixed numbers 0 to 5, which the pre-login dialog events take.
 */
namespace BRITEVEX.Shared.Analytics.EventStreaming.Events
{
    public enum FbDialogTypes
    {
        ScoreBoard = 0,
        InviteFriends = 1,
        Gcp = 2,
        MegaBonus = 3,
        Email = 4,
        MegaBonusReminder = 5        
    }
}
