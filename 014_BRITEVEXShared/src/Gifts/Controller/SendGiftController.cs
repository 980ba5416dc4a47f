/*
 * Sends gifts of the chosen coupon type to app friends through the shared friend-picker flow. It
 * offers only friends the gift manager allows who have not already received a gift today. Each
 * sent batch is recorded in analytics. Trigger mode changes popup styling and analytics paths and
 * stamps the last-shown time, and API error code 1008 switches to a send-limit popup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Evtero;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Gifts.View;
using SF.Common.Controllers.Infra;
using SF.Common.UI;

// ReSharper disable once CheckNamespace

namespace BRITEVEX.Shared.Gifts.Controller
{
    public class SendGiftController : FriendsPickerProcessingControllerBase
    {
        /// <summary>
        /// API error code that selects the send-limit popup instead of the generic error popup.
        /// </summary>
        private const long SendLimitErrorCode = 1008;

        private ISocialNetwork _socialNetwork;
        private readonly RenvatraAnalytics _analytics;
        private UIFactory _uiFactory;
        private readonly GiftManager _giftManager;
        private readonly IGiftApi _giftApi;
        private IOverlayFactory _loadingOverlayFactory;
        private readonly FriendsAndGiftsTriggerSettings _settings;
        private readonly GameSession _gameSession;

        public SendGiftsTrigger Trigger;
        public bool GiftBack;

        public SendGiftController(ISocialNetwork socialNetwork, RenvatraAnalytics analytics,
            ExecutionStrategies executionStrategies, GiftManager giftManager, IGiftApi giftApi,
            UIFactory uiFactory, IOverlayFactory loadingOverlayFactory,
            FriendsAndGiftsTriggerSettings settings,
            GameSession gameSession)
            : base(uiFactory, loadingOverlayFactory, executionStrategies)
        {
            _socialNetwork = socialNetwork;
            _analytics = analytics;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _settings = settings;
            _gameSession = gameSession;
            _giftManager = giftManager;
            _giftApi = giftApi;
            // Every offered friend starts preselected; LoadFriends also builds each model with
            // IsChecked set to true.
            SelectAll = true;
        }

        public CouponType GiftType { get; set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // ForTrigger and GiftBack are read here, so they must be set before the controller is
            // initialized.
            if (ForTrigger)
            {
                Popup.ForSendGiftsTrigger();
            }

            if (GiftBack)
            {
                Popup.ForSendGiftsBackTrigger();
            }
        }

        protected override Task ShowProcessApiErrorPopup(IViewContext lockContext, ApiResponseException exception)
        {
            // Code 1008 shows the collect-limit popup in send-limit mode. Any other API error
            // falls through to the generic failure popup.
            if (exception.ErrorCode == SendLimitErrorCode)
            {
                return
                    this.CreateAndShowPopup(_loadingOverlayFactory,
                        () => _uiFactory.CreateAndInitialize<CollectLimitPopup>().SendLimit(), lockContext);
            }
            return ShowProcessErrorPopup(lockContext);
        }

        protected override Task ShowProcessErrorPopup(IViewContext lockedContext)
        {
            return
                this.CreateAndShowPopup(_loadingOverlayFactory,
                    () => _uiFactory.CreateAndInitialize<GenericErrorPopup>().WithText(new PopupTextDescriptor("Oops!",
                        "Your gift could not be sent.\r\n Please try again.",
                        "OK")), lockedContext);
        }

        protected override async Task<Tuple<FriendsPickerListModel[], int>> LoadFriends()
        {
            var friends =
                (await _socialNetwork.GetFriends(SocialNetworkFriend.Kind.AppFriends).ConfigureAwait(false));

            // The ids of friends already gifted today are fetched so they can be excluded below.
            var todayRecievers = await _giftApi.GetTodayReceivers();

            // For example, 10 app friends with 3 gifted today and 1 refused by CanSendGiftTo gives
            // 6 entries sorted by full name, with Item2 equal to 10. If all 10 are filtered out,
            // the base class takes the all-sent path instead of the add-friends path.
            return new Tuple<FriendsPickerListModel[], int>(
            friends.Where(f => _giftManager.CanSendGiftTo(f.Id) && !todayRecievers.Contains(f.Id))
                .OrderBy(f => f.FullName)
                .Select(
                    f =>
                        new FriendsPickerListModel(_socialNetwork.GetUserAvatarUriDelegate)
                        {
                            Id = f.Id,
                            FirstName = f.FirstName,
                            LastName = f.LastName,
                            IsChecked = true
                        })
                    .ToArray(), friends.Count);
        }

        protected override async Task OnAreadySentToAllFriends()
        {
            await this.CreateAndShowPopup(_loadingOverlayFactory, () => _uiFactory.CreateAndInitialize<AlreadySentPopup>());
        }

        protected override async Task<int> ProcessImpl(FriendsPickerListModel[] friends)
        {
            await _giftManager.SendGift(GiftType, friends.Select(f => f.Id));

            // The analytics path includes the trigger only in trigger mode. For example, a
            // non-trigger send records "/send-gift/{GiftType}/sent/".
            _analytics.TrackUI(ForTrigger
                ? $"/send-gift/trigger-{Trigger}/{GiftType}/sent/"
                : $"/send-gift/{GiftType}/sent/");

            _analytics.LogEvent(() => new TriggeredPopupActionSendGiftsCompletedEvent());

            // The batch size is returned only after SendGift has completed, so the base class
            // records these friends only when sending did not throw.
            return friends.Length;
        }

        protected override Task OnZeroFriends()
        {
            // Both no-friends paths log the same impression-failure event before the base
            // behaviour runs.
            _analytics.LogEvent(() => new TriggeredPopupSendGiftsImpressionFailEvent());
            return base.OnZeroFriends();
        }

        protected override Task OnNoFriendsToSent()
        {
            _analytics.LogEvent(() => new TriggeredPopupSendGiftsImpressionFailEvent());
            return base.OnNoFriendsToSent();
        }

        protected override void BeforePopupOpened()
        {
            if (ForTrigger)
            {
                // In trigger mode, opening the popup records the local time as the last send-gifts
                // trigger timestamp before the success impression is logged.
                _settings.SendGiftsLastTimestamp = DateTime.Now;
                _analytics.LogEvent(() => new TriggeredPopupSendGiftsImpressionSuccessEvent());
            }
        }

        protected override void OnPopupClosed()
        {
            if (ForTrigger)
            {
                _analytics.TrackUI($"/send-gift/trigger-{Trigger}/closed/");
                _analytics.LogEvent(() => new TriggeredPopupActionSendGiftsCancelEvent());
            }
        }
    }
}
