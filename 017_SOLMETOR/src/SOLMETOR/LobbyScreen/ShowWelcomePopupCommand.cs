/*
 * Shows the welcome popup with the player's name, avatar, welcome bonus and loyalty multiplier.
 * Once the show returns, it notifies the server when TRS and loyalty are enabled, then disposes
 * the popup. The notification is fire-and-forget: Execute does not wait for it, and a failure only
 * logs an error. Guests are shown as "Player" with a null avatar id; other players use their
 * social profile id and first name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Facebook.Common;
using SF.Common;
using SF.Common.Network;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using UI.Common;
using XLog;

namespace SOLMETOR.LobbyScreen
{
    public class ShowWelcomePopupCommand : CommandBase
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("ShowWelcomePopupCommand");

        private readonly UIFactory _uiFactory;
        private readonly WebImageLoader _webImageLoader;
        private readonly StandaloneAvatarProvider _standaloneAvatarProvider;
        private readonly ISocialNetwork _socialNetwork;
        private readonly TrsService _trsService;
        private readonly LoyaltyService _loyaltyService;
        private readonly GameSession _gameSession;

        public ShowWelcomePopupCommand(
            UIFactory uiFactory,
            WebImageLoader webImageLoader,
            StandaloneAvatarProvider standaloneAvatarProvider,
            ISocialNetwork socialNetwork, TrsService trsService,
            LoyaltyService loyaltyService, GameSession gameSession)
        {
            _uiFactory = uiFactory;
            _webImageLoader = webImageLoader;
            _standaloneAvatarProvider = standaloneAvatarProvider;
            _socialNetwork = socialNetwork;
            _trsService = trsService;
            _loyaltyService = loyaltyService;
            _gameSession = gameSession;
        }

        public async Task Execute(IViewContext viewContext, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return;

            var userInfo = _gameSession.SocialNetworkProfile;
            var isGuest = _gameSession.LoginMode == Communicator.Core.LoginMode.Guest;
            string id = isGuest ? null : userInfo.Id;
            string userName = isGuest ? "Player" : userInfo.FirstName;
            double welcomeBonus = _gameSession.WelcomeBonus;

            var welcome = _uiFactory.CreateAndInitialize<Welcome>();
            var popup = new PopupContract<Unit>(welcome);

            double loyaltyBonus = _loyaltyService.GetBenefitRealValue(LoyaltyBenefit.WelcomeGift);
            // When both bonuses are positive, the multiplier is their ratio; for example, a status
            // bonus of 1500 and a welcome bonus of 1000 give 1.5. Otherwise it falls back to the
            // loyalty welcome-gift benefit value. The check also keeps the division away from a
            // zero welcome bonus.
            double userLoyaltyMultiplyer = _gameSession.StatusBonus > 0 && _gameSession.WelcomeBonus > 0
                ? _gameSession.StatusBonus/_gameSession.WelcomeBonus
                : loyaltyBonus;

            welcome.Prepare(
                _loyaltyService,
                isGuest,
                _webImageLoader,
                size => _socialNetwork.GetUserAvatarUriDelegate(id, size.Width, size.Height),
                _standaloneAvatarProvider.LoadAvatar(99),
                userLoyaltyMultiplyer,
                welcomeBonus,
                userName,
                _trsService.IsTrsAndLoyaltyEnabled,
                _loyaltyService.SocialStatus,
                () => popup.DoClose(Unit.Nothing),
                _gameSession.RegistrationState);

            await viewContext.Show(popup, cancellationToken);
            // This runs whenever Show returns, whether or not the token was cancelled. The popup
            // is then disposed unconditionally, unlike in the gift intro command.
            Notify();
            popup.Dispose();
        }

        /// <summary>
        /// As an async void method, it returns at its first await. Any exception from the awaited
        /// call is caught here and logged without its details, so nothing reaches Execute.
        /// </summary>
        private async void Notify()
        {
            // When TRS and loyalty are disabled, no request is sent.
            if (!_trsService.IsTrsAndLoyaltyEnabled)
                return;

            try
            {
                await _trsService.NotifyAboutWelcomePopup();
            }
            catch
            {
                Log.Error("Couldn't notify server about client event");
            }
        }
    }
}
