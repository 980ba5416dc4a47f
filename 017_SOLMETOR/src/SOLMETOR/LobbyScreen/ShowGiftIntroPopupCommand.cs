/*
 * Shows the house gift intro popup for the current player, and disposes it when the wait ends
 * without cancellation. Guests get a null avatar id and the name "Player"; other players use their
 * social profile id and first name. CollectAction is the close callback handed to the popup. Each
 * Execute adds a handler that closes its own popup, and nothing here removes these handlers, so
 * they accumulate across calls.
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
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;

namespace SOLMETOR.LobbyScreen
{
    public class ShowGiftIntroPopupCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly WebImageLoader _webImageLoader;
        private readonly StandaloneAvatarProvider _standaloneAvatarProvider;
        private readonly ISocialNetwork _socialNetwork;
        private readonly GameSession _gameSession;
        public event Action CollectAction = () => { };

        public ShowGiftIntroPopupCommand(UIFactory uiFactory, WebImageLoader webImageLoader, StandaloneAvatarProvider standaloneAvatarProvider, ISocialNetwork socialNetwork, GameSession gameSession)
        {
            _uiFactory = uiFactory;
            _webImageLoader = webImageLoader;
            _standaloneAvatarProvider = standaloneAvatarProvider;
            _socialNetwork = socialNetwork;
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

            var giftIntro = _uiFactory.CreateAndInitialize<global::UI.Common.HouseGiftIntro>();

            var popup = new PopupContract<Unit>(giftIntro);

            // This must come before Prepare. Prepare receives the delegate CollectAction holds at
            // that moment, so a handler added afterwards would not reach this popup.
            CollectAction += () => popup.DoClose(Unit.Nothing);

            giftIntro.Prepare(
                isGuest,
                _webImageLoader,
                size => _socialNetwork.GetUserAvatarUriDelegate(id, size.Width, size.Height),
                _standaloneAvatarProvider.LoadAvatar(99),
                userName,
                CollectAction);

            await viewContext.Show(popup, cancellationToken);

            // Disposal is skipped when the token is cancelled.
            if (!cancellationToken.IsCancellationRequested)
            {
                popup.Dispose();
            }
        }
    }
}
