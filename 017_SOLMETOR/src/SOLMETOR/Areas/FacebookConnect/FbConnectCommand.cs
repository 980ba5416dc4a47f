/*
 * Runs Facebook-connect flows on behalf of a caller controller: a "why connect" info popup or an
 * "almost there" popup, either of which can lead to a social-network login controller whose result
 * is announced as a LoginEvent. Execute stores the caller in a field that every later step uses,
 * so a second Execute on the same instance replaces the controller used by a flow still in
 * progress. Nothing happens unless the session's login mode is Network. All popups and the login
 * controller are created through the caller controller and the overlay factory.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Communicator.Core;

using Core;

using Evtero;

using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;

using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.UI;

namespace SOLMETOR.Areas.FacebookConnect
{
    public class FbConnectCommand : CommandBase
    {
        private readonly GameSession _gameSession;
        private readonly IOverlayFactory _overlayFactory;
        private readonly IGenericPopupControllerUIFactory _genericPopupControllerUIFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly ControllerFactory _controllerFactory;

        /// <summary>
        /// Set by Execute; every private step creates popups and controllers through it.
        /// </summary>
        private ControllerBase _controller;

        public FbConnectCommand(GameSession gameSession, IOverlayFactory overlayFactory,
            IGenericPopupControllerUIFactory genericPopupControllerUIFactory, RenvatraAnalytics analytics,
            ControllerFactory controllerFactory)
        {
            _gameSession = gameSession;
            _overlayFactory = overlayFactory;
            _genericPopupControllerUIFactory = genericPopupControllerUIFactory;
            _analytics = analytics;
            _controllerFactory = controllerFactory;
        }

        public async Task Execute(ControllerBase controller, FbConnectType type)
        {
            _controller = controller;

            if (_gameSession.LoginMode == LoginMode.Network)
            {
                // FbConnectType values other than these two do nothing.
                switch (type)
                {
                    case FbConnectType.WhyConnect: await OpenWhyConnectPopup(); break;
                    case FbConnectType.AlmostThere: await OpenAlmostTherePopup(); break;
                }
            }
        }

        /// <summary>
        /// Returns false on every path; Execute ignores the result.
        /// </summary>
        private async Task<bool> OpenAlmostTherePopup()
        {
            var popupResult = await _controller.Create(_overlayFactory, () => _genericPopupControllerUIFactory.CreateFbConnectAlmostTherePopup());

            if (popupResult.IsCancelled)
                return false;

            // The popup is disposed when this block ends, which is after any follow-up flow
            // awaited inside it has finished.
            using (var popup = popupResult.Result)
            {
                _analytics.TrackUI("/lobby/connect-to-collect-coupon/");

                // Showing is cancelled when the caller controller's StopToken fires.
                var view = await _controller.ViewContext.Show<RegistrationInfoPopupResult>(
                    popup,
                    CancellationTokenSource.CreateLinkedTokenSource(_controller.StopToken).Token
                );

                if (view.IsCompleted)
                {
                    // The Features answer leads to the why-connect popup; any other completed
                    // answer goes straight to the Facebook login.
                    if (view.Result == RegistrationInfoPopupResult.Features)
                    {
                        await OpenWhyConnectPopup();
                    }
                    else
                    {
                        await OnConnectToFacebookClicked();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the login step's result, which is always true, when the popup completes; false
        /// when it is cancelled.
        /// </summary>
        private async Task<bool> OpenWhyConnectPopup()
        {
            if (
                (
                    await _controller.CreateAndShowPopup(
                        _overlayFactory,
                        GetRegistrationInfoDetailsPopup
                    )
                ).IsCompleted
            )
            {
                return await OnConnectToFacebookClicked();
            }

            return false;
        }

        /// <summary>
        /// Virtual so a subclass can supply a different info popup.
        /// </summary>
        protected virtual Popup<Unit> GetRegistrationInfoDetailsPopup()
        {
            return _genericPopupControllerUIFactory.CreateWhyConnectPopup();
        }

        /// <summary>
        /// Returns true even when the login is cancelled or yields no user info.
        /// </summary>
        private async Task<bool> OnConnectToFacebookClicked()
        {
            var socialNetworkLoginTask = await
                _controller.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(
                    _controllerFactory,
                    _overlayFactory,
                    controller =>
                    {
                        // The login controller gets an account built from the current session and
                        // user info, with "coupons" as its source.
                        controller.StandaloneAccountInfo = new AccountInfo(_gameSession.Session,
                            _gameSession.UserInfo);
                        controller.Source = "coupons";
                    }
                );

            // The LoginEvent is raised only for a completed login with non-null user info,
            // bubbling up from the caller controller.
            if (socialNetworkLoginTask.IsCompleted && socialNetworkLoginTask.Result != null)
            {
                _analytics.TrackUI("/fconnect/from-collect-coupon/");
                _controller.DispatchBubblingEvent(new LoginEvent(socialNetworkLoginTask.Result));
            }

            return true;
        }
    }
}
