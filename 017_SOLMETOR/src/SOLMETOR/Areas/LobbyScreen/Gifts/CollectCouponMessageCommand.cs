/*
 * Handles a coupon message from the lobby and collects the coupon only for players who are not
 * anonymous. Anonymous players are offered a connect flow instead, which can lead to a
 * social-network login; they get an empty result whether or not they connect. For other players
 * the coupon id in the message's act_data goes to CollectCouponCommand. If the server reports a
 * coupon for an unconnected player, the lobby gift-sending trigger runs. Execute stores the
 * caller's controller in a field that the popup and login helpers then use.
 */
using System.Threading;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.UI;

namespace SOLMETOR.Areas.LobbyScreen.Gifts
{
    public class CollectCouponMessageCommand : CommandBase
    {
		private readonly CommandFactory _commandFactory;
		private readonly IOverlayFactory _overlayFactory;
		private readonly ControllerFactory _controllerFactory;
		private readonly GameSession _gameSession;
		private readonly RenvatraAnalytics _analytics;
	    private readonly IGenericPopupControllerUIFactory _genericPopupControllerUiFactory;

		/// <summary>
		/// Set by Execute and read by CheckIfConnected and OnConnectToFacebookClicked, so those
		/// helpers depend on Execute having stored the caller's controller first.
		/// </summary>
		private ControllerBase _controller;
		private readonly SendGiftsTriggerCommand _sendGiftsTriggerCommand;
		private readonly CollectCouponCommand _collectCouponCommand;


        public CollectCouponMessageCommand(CommandFactory commandFactory, IOverlayFactory overlayFactory, ControllerFactory controllerFactory, GameSession gameSession, RenvatraAnalytics analytics, IGenericPopupControllerUIFactory genericPopupControllerUiFactory)
        {
			_commandFactory = commandFactory;
			_overlayFactory = overlayFactory;
			_controllerFactory = controllerFactory;
			_gameSession = gameSession;
			_analytics = analytics;
	        _genericPopupControllerUiFactory = genericPopupControllerUiFactory;

			// Both sub-commands are taken from the factory once here and reused on every Execute
			// call.
			_sendGiftsTriggerCommand = _commandFactory.Get<SendGiftsTriggerCommand>();
			_collectCouponCommand = _commandFactory.Get<CollectCouponCommand>();
        }

        public async Task<CollectCouponCommand.CollectCouponResult> Execute(UserMessage message, ControllerBase controller, CancellationToken stopToken)
        {
            _controller = controller;

            // Anonymous players always get false here, even after logging in from the popup, so
            // they leave with an empty result and nothing is collected in this call.
            var shouldCollect = await CheckIfConnected(stopToken);
            if (!shouldCollect)
            {
                return new CollectCouponCommand.CollectCouponResult();
            }
            // Null or empty act_data skips collection and falls through to an empty result.
            if (!string.IsNullOrEmpty(message.act_data))
            {
                CollectCouponCommand.CollectCouponResult collectionResult = await _collectCouponCommand.Execute(controller, message.act_data);
                // Only the already-collected outcome is passed back to the caller; every other
                // outcome ends in a fresh empty result below.
                if (collectionResult.Result == CollectCouponCommand.Result.CouponAlreadyCollected)
                {
                    return collectionResult;
                }
                // The gift-sending trigger runs only for the unconnected-player outcome and only
                // while the stop token has not fired.
                if (collectionResult.Result == CollectCouponCommand.Result.CouponForUnconnectedPlayer && !stopToken.IsCancellationRequested)
                {
                    await _sendGiftsTriggerCommand.Execute(controller, SendGiftsTrigger.Lobby);
                }
            }
            return new CollectCouponCommand.CollectCouponResult();
        }


        private async Task<bool> CheckIfConnected(CancellationToken stopToken)
        {
            if (_gameSession.LoginMode == LoginMode.Anonymous)
            {
                var popupTask = _controller.Create(_overlayFactory, CreateFbConnectAlmostTherePopup);
                var popupResult = await popupTask;
                if (popupResult.IsCancelled)
                {
                    return false;
                }

                // The using block disposes the popup after it has been shown and any follow-up
                // login flow has finished.
                using (Popup<RegistrationInfoPopupResult> resultPopup = popupResult.Result)
                {
                    _analytics.TrackUI("/lobby/connect-to-collect-coupon/");
                    var cts = CancellationTokenSource.CreateLinkedTokenSource(stopToken);
                    var connectResult = await _controller.ViewContext.Show(resultPopup, cts.Token);
                    // A show that does not complete ends the flow without a login. SeeMore first
                    // shows the details popup and logs in only if that popup completes; any other
                    // completed choice logs in directly.
                    if (connectResult.IsCompleted)
                    {
                        if (connectResult.Result == RegistrationInfoPopupResult.SeeMore)
                        {
                            OperationResult<Unit> whyConnectResult = await _controller.CreateAndShowPopup(_overlayFactory, GetRegistrationInfoDetailsPopup);
                            if (whyConnectResult.IsCompleted)
                            {
                                await OnConnectToFacebookClicked();
                            }
                        }
                        else
                        {
                            await OnConnectToFacebookClicked();
                        }
                    }
                }
                return false;
            }
            return true;
        }

        private async Task<bool> OnConnectToFacebookClicked()
		{

			// The login controller gets account info built from the current session and user, with
			// the source set to "coupons".
			OperationResult<SocialNetworkUserInfo> loginResult = await _controller.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerFactory,_overlayFactory,
				c =>
				{
					c.StandaloneAccountInfo = new AccountInfo(_gameSession.Session, _gameSession.UserInfo);
					c.Source = "coupons";
				},
				forceUseAccount: true);

			// Analytics and the bubbling LoginEvent follow only a completed login that returned a
			// user; the method returns true either way, and its callers ignore the value.
			if (loginResult.IsCompleted && loginResult.Result != null)
			{
				_analytics.TrackUI("/fconnect/from-collect-coupon/");
				_controller.DispatchBubblingEvent(new LoginEvent(loginResult.Result));
			}
			return true;
		}

        /// <summary>
        /// Protected and virtual so a subclass can supply a different details popup.
        /// </summary>
        protected virtual Popup<Unit> GetRegistrationInfoDetailsPopup()
        {
            return _genericPopupControllerUiFactory.CreateWhyConnectPopup();
        }

        private Popup<RegistrationInfoPopupResult> CreateFbConnectAlmostTherePopup()
        {
            return _genericPopupControllerUiFactory.CreateFbConnectAlmostTherePopup();
        }
    }
}
