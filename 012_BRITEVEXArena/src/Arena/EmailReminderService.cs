using System.Threading.Tasks;
using Communicator.Core;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.EmailReminder;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Arena.Arena
{
    /// <summary>
    /// Decides when the e-mail reminder is due: once a session, for a Facebook player who has not
    /// granted the e-mail permission; after a coupon only once one was collected.
    /// </summary>
    public class EmailReminderService
    {
        private readonly EmailReminderSettings _settings;
        private readonly GameSession _gameSession;
        private readonly GamerSettings _gamerSettings;
        private readonly ISocialNetwork _socialNetwork;

        public EmailReminderService(EmailReminderSettings settings, GameSession gameSession, GamerSettings gamerSettings, ISocialNetwork socialNetwork)
        {
            _settings = settings;
            _gameSession = gameSession;
            _gamerSettings = gamerSettings;
            _socialNetwork = socialNetwork;
        }

        public Task<bool> ShouldInArena(ArenaController.Source source)
        {
            return ShouldShow();
        }

        public async Task<bool> ShouldShowAterCoupon()
        {
            return _gamerSettings.CollectedFacebookCoupons.Value > 0 && await ShouldShow();
        }

        public Task<bool> ShouldShowAterDailyBonus()
        {
            return ShouldShow();
        }

        private async Task<bool> ShouldShow()
        {
            if (_settings.HasSeenEmailReminderInSession || _gameSession.LoginMode != LoginMode.Facebook)
            {
                return false;
            }

            return !await _socialNetwork.HasPermission(SocialNetworkPermission.Email);
        }
    }
}
