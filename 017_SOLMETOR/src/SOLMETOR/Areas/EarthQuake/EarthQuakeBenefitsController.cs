/*
 * Shows a benefits popup from a lobby button and, when the player confirms it, opens the payment
 * page with an EarthQuake transaction source. OnStart subscribes the button and, on a first
 * launch, waits for ReadyToShowPopupTask before opening the popup once by itself; OnStop
 * unsubscribes. ShowPopup disables the button and holds a view-context lock while the popup is up,
 * so a second click cannot stack another copy. CreateMainFeaturesPopup builds the popup, maps
 * swipes to its page state machine and resolves Yes only through the OK command.
 */
using System;
using System.Threading.Tasks;

using Core;

using Ext.Popups.EQ2BenefitsPopup;

using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;

using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Model;

using SOLMETOR.Areas.PaymentPage;

using UI.Lobby;

namespace SOLMETOR.Areas.EarthQuake
{
    public class EqConstants
    {
        public const int Hr = 4;
        /// <summary>
        /// Refers to HrEq declared below, which C# allows for constants in any order, so this is 3,
        /// and HrEqWithDiscount works out to 3 - 1 = 2.
        /// </summary>
        public const int HrWithDiscount = HrEq;
        public const int HrEq = 3;
        public const int HrEqWithDiscount = HrEq - 1;
    }

    public class EarthQuakeBenefitsController : ControllerBase
    {
        private readonly AppEventAggregator _appEventAggregator;
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _overlayFactory;

        /// <summary>
        /// Must be assigned before OnStart, which subscribes to its Clicked event.
        /// </summary>
        public Button eQ2Btn;

        public Lobby Lobby;

        private OpenPaymentPageCommand _openPPPopupCommand;
        /// <summary>
        /// When true, OnStart opens the popup once without a click.
        /// </summary>
        internal bool FirstLaunth = false;

        /// <summary>
        /// Optional gate for the automatic popup; when null, the popup opens as soon as OnStart
        /// runs.
        /// </summary>
        public Task<bool> ReadyToShowPopupTask;

        public EarthQuakeBenefitsController(AppEventAggregator appEventAggregator,
           UIFactory uiFactory,
           CommandFactory commandFactory,
           IOverlayFactory overlayFactory)
        {
            _appEventAggregator = appEventAggregator;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;

            // Resolved once here and reused for every confirmed popup.
            _openPPPopupCommand = commandFactory.Get<OpenPaymentPageCommand>();
        }

        /// <summary>
        /// Async void so it can serve as the Clicked handler; callers cannot await it, so the try
        /// block in OnStart covers only waiting for ReadyToShowPopupTask, not this method.
        /// </summary>
        private async void ShowPopup()
        {
            // Disabled before the first await and re-enabled only after the popup closes, so
            // clicks while it is open are ignored.
            eQ2Btn.IsTouchable = false;

            _appEventAggregator.UISound.OnNext("spin_click");

            OperationResult<YesNoPopupResult> pc;

            // The lock spans only creating and showing the popup; it is released before the
            // payment page command runs.
            using (var lockContext = await ViewContext.Lock(StopToken))
            {
                pc = await this.CreateAndShowPopup(_overlayFactory,
                                                   CreateMainFeaturesPopup,
                                                   lockContext);
            }

            eQ2Btn.IsTouchable = true;

            // Only a completed Yes leads to payment; a cancelled result or any other answer just
            // returns.
            if (pc.IsCompleted && pc.Result == YesNoPopupResult.Yes)
            {
                await _openPPPopupCommand.Execute(Parent, TransactionSourceType.EarthQuake, StopToken, ApplicationState.Lobby, null);
            }
        }

        public Popup<YesNoPopupResult> CreateMainFeaturesPopup()
        {
            
            var featurePopup = _uiFactory.CreateAndInitialize<EQ2Benefits>();

            var pages = featurePopup.FindById<SceneObject>("Pages");

            // Swipe paging is wired only when the popup has a "Pages" child; without it the popup
            // is still returned, just without swiping.
            if (pages != null)
            {
                featurePopup.IsTouchable = true;
                // Covers the whole popup so a swipe anywhere on it is received.
                featurePopup.TouchableArea = new Evtero.Rectangle(featurePopup.Size);
                featurePopup.TouchEvent += (so, e) =>
                                           {
                                               var ev = e as SwipeEvent;

                                               if (ev != null)
                                               {
                                                   // Left posts "next", right posts "prev"; other
                                                   // directions and non-swipe touch events are ignored.
                                                   switch (ev.Direction)
                                                   {
                                                       case Evtero.Input.SwipeDirection.Left:
                                                           pages.PostStateMachineEvent("next");
                                                           break;
                                                       case Evtero.Input.SwipeDirection.Right:
                                                           pages.PostStateMachineEvent("prev");
                                                           break;
                                                   }
                                               }
                                           };
            }
            
            var contract = new PopupContract<YesNoPopupResult>(featurePopup);

            // OK closes with Yes, which ShowPopup treats as a request to open the payment page.
            featurePopup.OkCommand = () => contract.DoClose(YesNoPopupResult.Yes);
            
            return contract;
        }

        protected override void OnInitialize()
        {

        }

        protected override async void OnStart()
        {
            eQ2Btn.Clicked += ShowPopup;

            if (FirstLaunth)
            {
                // An exception from awaiting ReadyToShowPopupTask is swallowed and the popup is
                // then not shown automatically.
                try
                {
                    if (ReadyToShowPopupTask != null)
                        await ReadyToShowPopupTask;

                    ShowPopup();
                }
                catch
                {
                }
            }
        }

        protected override void OnStop()
        {
            // Mirrors the subscription in OnStart.
            eQ2Btn.Clicked -= ShowPopup;
        }

        protected override void OnDispose()
        {

        }
    }
}
