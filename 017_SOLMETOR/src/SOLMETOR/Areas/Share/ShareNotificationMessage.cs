/*
 * Maps a sharing event to the uppercase notification title for its reward. Events missing from the
 * table get the generic posting-reward title. The ENTER_CASINO entry is a format template that
 * takes the casino name.
 */
using System.Collections.Generic;
using BRITEVEX.Shared.Gifts.Model.Sharings;

namespace SOLMETOR.Areas.Share
{
    public class ShareNotificationMessage
    {
        private const string DefaultNotification = "FACEBOOK POSTING REWARD";

        /// <summary>
        /// This is one static table shared by all calls, keyed by the event enum. Each event has
        /// one title.
        /// </summary>
        private readonly static Dictionary<SharingEvent, string> _notification = new Dictionary<SharingEvent, string>()
        {
            { SharingEvent.LEVEL , "LEVEL UP REWARD"},
            { SharingEvent.BONUS , "BONUS REWARD"},
            { SharingEvent.BONUS_MULTI , "BONANZA BONUS REWARD"},
            { SharingEvent.BONANZA , "BONANZA REWARD"},
            { SharingEvent.FIVE_OF_A_KIND , "5 OF A KIND REWARD"},
            { SharingEvent.UNLOCKED , "MACHINE UNLOCKED REWARD"},
            { SharingEvent.WINNER , "WINNER REWARD"},
            { SharingEvent.TOURNAMENT , "TOURNAMENT COMPLETED"},
            { SharingEvent.ENTER_CASINO , "UNLOCK {0} CASINO"},
            { SharingEvent.JACKPOT , "JACKPOT REWARD"}
        };

        public static string Notification(SharingBase e)
        {
            if (_notification.ContainsKey(e.Event))
            {
                // The {0} placeholder is filled only when the instance is also an
                // EnterCasinoSharing. For example, casino name "Gold" gives "UNLOCK GOLD CASINO".
                if (e.Event == SharingEvent.ENTER_CASINO && e is EnterCasinoSharing)
                {
                    var casinoName = (e as EnterCasinoSharing).CasinoName.ToUpper();
                    return string.Format(_notification[e.Event], casinoName);
                }
                return _notification[e.Event];
            }
            return DefaultNotification;
        }
    }
}
