using DynamicConfig;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Arena.Common.Experience
{
    /// <summary>
    /// After a gift was sent or collected, counts the gift page toward the like-us offer, under the
    /// like-us rules over the player's settings, social network, rate-us state, session and
    /// configuration. The offer opens after the gift page once the count says so.
    /// </summary>
    public static class SharingInvitationsTools
    {
        public static async void OpenLikeUsPopupIfNeed(UserSettingsProvider userSettings, ISocialNetwork socialNetwork,
            IRateUsService rateUsService, GameSession gameSession, IDynamicConfig config)
        {
            await new LikeUsService(userSettings, gameSession, socialNetwork, config, rateUsService).GiftsCollectPage();
        }
    }
}
