using System.Collections.Generic;
using BRITEVEX.Shared.Gifts.Model.Sharings;

namespace SOLMETOR.Areas.Share
{
    /// <summary>
    /// Maps a sharing event to the title shown in its reward notification.
    /// </summary>
    public class ShareNotificationMessage
    {
        /// <summary>
        /// Used for any event kind missing from the table below.
        /// </summary>
        private const string DefaultNotification = "FACEBOOK POSTING REWARD";

        private readonly static Dictionary<SharingEvent, string> _notification = new Dictionary<SharingEvent, string>()
        {
            { SharingEvent.LevelUp , "LEVEL UP REWARD"},
            { SharingEvent.BonusGame , "BONUS REWARD"},
            { SharingEvent.MegaBonus , "BONANZA BONUS REWARD"},
            { SharingEvent.MegaWin , "BONANZA REWARD"},
            { SharingEvent.FiveInRow , "5 OF A KIND REWARD"},
            { SharingEvent.MachineUnlocked , "MACHINE UNLOCKED REWARD"},
            { SharingEvent.TournamentWin , "WINNER REWARD"},
            { SharingEvent.TournamentLose , "TOURNAMENT COMPLETED"},
            { SharingEvent.EnterCasino , "UNLOCK {0} CASINO"},
            { SharingEvent.LocalJackpot , "JACKPOT REWARD"}
        };

        public static string Notification(SharingBase e)
        {
            if (_notification.ContainsKey(e.Event))
            {
                // Only the ENTER_CASINO entry has a {0} slot. If the event is ENTER_CASINO but not
                // an EnterCasinoSharing, the unformatted template with {0} is returned as is.
                if (e.Event == SharingEvent.EnterCasino && e is EnterCasinoSharing)
                {
                    // For example, a casino name of "Paris" gives "UNLOCK PARIS CASINO".
                    var casinoName = (e as EnterCasinoSharing).CasinoName.ToUpper();
                    return string.Format(_notification[e.Event], casinoName);
                }
                return _notification[e.Event];
            }
            return DefaultNotification;
        }
    }
}
