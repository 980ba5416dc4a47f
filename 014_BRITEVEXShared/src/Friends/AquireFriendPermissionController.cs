/*
 * Generic controller that shows a popup of the caller's choice as a modal and turns it into an
 * Accept, Denied or Cancel result for friend-list permission. The caller supplies Subscribe and
 * Unsubscribe delegates that attach the click handler to whatever event the popup type exposes.
 * OnStart subscribes and OnStop unsubscribes. A click runs the permission request under a locked
 * view with an overlay. Closing the modal without a result yields Cancel.
 */
using System;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using SF.Common.UI;
using Core.Utils;
using Core;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Friends
{
    public class AquireFriendPermissionController<TPopup, TResult> : ControllerWithResultBase<AquireFrindPermissionResult>
        where TPopup : Popup<TResult>
    {
        /// <summary>
        /// Must be set before start, because OnStart and OnStop call these without null checks. For
        /// BragToFriendsPopup, a fitting pair adds and removes the action on OnNextClick.
        /// </summary>
        public Action<TPopup, Action> Subscribe;
        public Action<TPopup, Action> Unsubscribe;

        private readonly ISocialNetwork _socialNetwork;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly ExecutionStrategies _executionStrategies;

        private TPopup _popup;

        /// <summary>
        /// Passed as the request source. Null is sent as "unknown".
        /// </summary>
        public string Source;

        public AquireFriendPermissionController(ISocialNetwork socialNetwork, UIFactory uiFactory, IOverlayFactory overlayFactory,
            ExecutionStrategies executionStrategies)
        {
            _socialNetwork = socialNetwork;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _executionStrategies = executionStrategies;
        }

        protected override void OnInitialize()
        {
            _popup = _uiFactory.Create<TPopup>();
        }

        protected override async void OnStart()
        {
            Subscribe(_popup, OnProvidePermissionsClicked);

            using (var childContext = ViewContext.CreateChild())
            {
                await childContext.ShowModal(_popup, StopToken);
                // After the modal closes, Cancel is set only if the click handler has not
                // completed already. For example, a granted permission keeps Accept.
                if (!Result.IsCompleted)
                {
                    Complete(AquireFrindPermissionResult.Cancel);
                }
            }
        }

        protected override void OnStop()
        {
            Unsubscribe(_popup, OnProvidePermissionsClicked);
        }

        protected override void OnDispose()
        {
            _popup.Dispose();
        }

        /// <summary>
        /// Async void event handler. The view lock and the overlay both stay held until the
        /// permission attempt, with retries, finishes, and then they are disposed in reverse order.
        /// </summary>
        private async void OnProvidePermissionsClicked()
        {
            using (var lockedContext = await ViewContext.Lock())
            using (_overlayFactory.Show(lockedContext))
            {
                var acq = await Exec.AsyncBlock(() =>
                {
                    return _socialNetwork.AcquirePermission(Source ?? "unknown", SocialNetworkPermission.ReadFriends);
                })
                .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, false, StopToken))
                .Build();

                // Any false result, including one after retries, maps to Denied.
                if (acq)
                {
                    Complete(AquireFrindPermissionResult.Accept);
                }
                else
                {
                    Complete(AquireFrindPermissionResult.Denied);
                }
            }
        }
    }
}
