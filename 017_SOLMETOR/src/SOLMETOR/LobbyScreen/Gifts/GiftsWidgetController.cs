/*
 * Keeps the lobby gift button's notification badge and boost label in step with server data.
 * OnInitialize subscribes UpdateWidget to UpdateGiftsInfo, and OnStart wires the lobby's gift
 * command and runs a first update. ShowGiftsPage opens the gifts overlay and then a rate-us
 * overlay before refreshing the badge again. UpdateWidget gathers Facebook friends, gift coupons,
 * system gifts and two session flags, wrapping each remote call so that a failure yields a
 * fallback value. From these it sets the badge size, the count text and the boosted label. The
 * _isUpdating flag drops overlapping update calls instead of queuing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.Areas.RateUs;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.Utils;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.Utils;
using UI.Lobby;
using UI.Tutorial;
using static Core.Utils.Exec;

namespace SOLMETOR.LobbyScreen.Gifts
{
    internal class GiftsWidgetController : ControllerBase
    {
        public Lobby Lobby;

        private readonly IOverlayFactory _overlayFactory;
        private readonly ControllerFactory _controllerFactory;
        private readonly IGiftApi _giftApi;
        private readonly BonusApi _bonusApi;
        private readonly GameSession _session;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly GamerSettings _gamerSettings;
        private readonly ISocialNetwork _socialNetwork;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly TrsService _trsService;
        /// <summary>
        /// Set at the start of UpdateWidget and cleared at its end; a call that arrives while the
        /// flag is set returns at once.
        /// </summary>
        private bool _isUpdating;

        private IDisposable _updateGiftsInfo;

        /// <summary>
        /// Serves as the upper bound of the displayed count and as the fallback collect limit when
        /// the server gives none.
        /// </summary>
        public const int MaxGiftsCount = 99;

        public GiftsWidgetController(IOverlayFactory overlayFactory, ControllerFactory controllerFactory, IGiftApi giftApi, BonusApi bonusApi, GameSession session, ExecutionStrategies executionStrategies, GamerSettings gamerSettings, ISocialNetwork socialNetwork, AppEventAggregator appEventAggregator, TrsService trsService)
        {
            _overlayFactory = overlayFactory;
            _controllerFactory = controllerFactory;
            _giftApi = giftApi;
            _bonusApi = bonusApi;
            _session = session;
            _executionStrategies = executionStrategies;
            _gamerSettings = gamerSettings;
            _socialNetwork = socialNetwork;
            _appEventAggregator = appEventAggregator;
            _trsService = trsService;
        }

        protected override void OnInitialize()
        {
            // The subscription handle is kept so that OnDispose can end it.
            _updateGiftsInfo = _appEventAggregator.UpdateGiftsInfo.WeakSubscribe(this, (o, e) => UpdateWidget());
        }

        protected override void OnStart()
        {
            // The lobby command always opens the default (Invalid) page type; OnStop clears it
            // again.
            Lobby.GiftsCommand = () => ShowGiftsPage();
            UpdateWidget();
        }

        public async void ShowGiftsPage(GiftPageType pageType = GiftPageType.Invalid)
        {
            try
            {
                // The button stays untouchable while the overlays are open, and the finally block
                // re-enables it even if a controller throws.
                Lobby.GiftBtn.IsTouchable = false;
                // Passing true marks the tutorial as seen even when no arrow is visible.
                HideTutorialArrow(true);

                DispatchBubblingEvent(new LobbyTutorialEvent(false));
                // Lobby volume drops to 0.2 while the overlays run and returns to 1 once both
                // awaits complete.
                _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);

                await this.CreateAndAddController<GiftsController, GiftsControllerResultBase>(_controllerFactory, _overlayFactory, c => c.PageType = pageType);
                await this.CreateAndAddController<RateUsController, RateUsResult>(_controllerFactory, _overlayFactory, null, null, null, true);
                _appEventAggregator.SetLobbySoundVolume.OnNext(1f);

                UpdateWidget();
            }
            finally
            {
                Lobby.GiftBtn.IsTouchable = true;
            }
        }

        public async void UpdateWidget()
        {
            if (_isUpdating)
            {
                return;
            }
            _isUpdating = true;

            // For non-Facebook logins this dictionary stays empty, so the friend filter below
            // counts zero coupons.
            var facebookFriends = new Dictionary<string, string>();
            if (_session.LoginMode == LoginMode.Facebook)
            {
                // The friends request starts before the block runs; if it fails, ReturnOnException
                // substitutes an empty dictionary.
                var friendsTask = _socialNetwork.GetFriends().ConfigureAwait(false);
                facebookFriends = await AsyncBlock(
                    async () =>
                    {
                        var friends = await friendsTask;
                        return friends.ToDictionary(f => f.Id, f => f.FullName);
                    }).With(func => _executionStrategies.ReturnOnException(func, new Dictionary<string, string>())).Build();
            }

            var giftsData = await AsyncBlock(async () =>
            {
                var coupons = await _giftApi.GetGifts();
                // Count is the number of coupons whose senderSnId belongs to a known friend, or 0
                // when Data is null, and the limit is CollectLimit or 99. For example, 5 coupons
                // with 3 from friends and a null CollectLimit give (3, 99, false).
                return new GetGiftsResult(coupons.Data?.Where(c => facebookFriends.ContainsKey(c.senderSnId)).ToList().Count ?? 0, (int?)(coupons.CollectData?.CollectLimit) ?? MaxGiftsCount, false);
            }).With(func => _executionStrategies.ReturnOnException(func, new GetGiftsResult(0, MaxGiftsCount, true))).Build();

            var systemBonusData = await AsyncBlock(async () =>
            {
                var systemGifts = await _bonusApi.GetSystemGifts().ConfigureAwait(false);
                // The system gift count serves as both the count and the limit; a failure yields
                // (0, 99, true) instead.
                return new GetGiftsResult(systemGifts.Count, systemGifts.Count, false);
            }).With(func => _executionStrategies.ReturnOnException(func, new GetGiftsResult(0, MaxGiftsCount, true))).With(
                func => _executionStrategies.IgnoreException<Exception, GetGiftsResult>(func, new GetGiftsResult(0, MaxGiftsCount, true), null)).Build();

            // Results flagged as errors add 0, and each ready session flag adds 1. For example, 3
            // friend gifts, 2 system gifts and a ready Lucy gift give 6.
            var cnt = (giftsData.Error ? 0 : giftsData.Count) + (systemBonusData.Error ? 0 : systemBonusData.Count) + (_session.UserInfo.IsLucyGiftReady ? 1 : 0) +
                      (_session.UserInfo.IsRewardForUpdateReady ? 1 : 0);

            string count;
            // The result is discarded; only completion of GetMe matters, and any exception becomes
            // false.
            await AsyncBlock(async () =>
            {
                if (_session.LoginMode == LoginMode.Facebook)
                {
                    await _socialNetwork.GetMe();
                }
                return true;
            }).With(func => _executionStrategies.ReturnOnException(func, false)).Build();
            // This is false for non-Facebook logins and whenever the permission check throws.
            var readPermission = await AsyncBlock(async () =>
            {
                var permission = _session.LoginMode == LoginMode.Facebook;
                if (permission)
                {
                    permission = await _socialNetwork.HasPermission(SocialNetworkPermission.ReadMessages);
                }
                return permission;
            }).With(func => _executionStrategies.ReturnOnException(func, false)).Build();

            if (!readPermission)
            {
                // Without read permission the friend-gift count is removed from the total; an
                // error result has Count 0, so nothing is subtracted in that case.
                cnt -= giftsData.Count;
            }
            if (cnt > 0)
            {
                // A total of 10 or more shows the large badge, 1–9 shows the small one, and zero
                // or below hides it.
                if (cnt >= 10)
                {
                    Lobby.Notification_ShowLarge();
                }
                else
                {
                    Lobby.Notification_ShowSmall();
                }
            }
            else
            {
                Lobby.Notification_HideNotification();
            }
            // When the total exceeds the gift limit, the text shows the limit clamped to 0..99
            // followed by "+". For example, a total of 120 with a limit of 100 shows "99+", while
            // a total of 7 with a limit of 99 shows "7".
            count = cnt > giftsData.MaxGiftsCount ? $"{MathHelper.Clamp(giftsData.MaxGiftsCount, 0, MaxGiftsCount).ToCommaSeparatedString()}+" : cnt.ToCommaSeparatedString();
            Lobby.DataModel.Notification = count;

            // The boost label is only changed when TRS and loyalty are enabled; otherwise it keeps
            // its current state.
            if (_trsService.IsTrsAndLoyaltyEnabled)
            {
                var isBoosted = false;
                if (_trsService.Promotions != null)
                {
                    // The widget counts as boosted if any promotion is STATUS_BOOST, or is
                    // BENEFIT_BOOST with one of the three listed descriptions.
                    isBoosted = _trsService.Promotions.Exists(promo =>
                        (promo.type == "STATUS_BOOST")
                        || (promo.type == "BENEFIT_BOOST"
                            && (promo.description == "Gift Collection"
                                || promo.description == "Friend Gifts"
                                || promo.description == "House Daily Bonus")));
                }
                if (isBoosted)
                {
                    Lobby.BoostedLabel_Boosted();
                }
                else
                {
                    Lobby.BoostedLabel_NoBoosted();
                }
            }

            _isUpdating = false;
        }

        public void HideTutorialArrow(bool force = false)
        {
            var tutorialArrow = GetTutorialArrow();
            if (tutorialArrow != null && tutorialArrow.Visible)
            {
                // Or-ing the bit in keeps the other tutorial flags already stored.
                _gamerSettings.HasSeenTutorial |= StorageManTutorials.PromoBouquetIcon;
                tutorialArrow.Visible = false;
            }
            if (force)
            {
                _gamerSettings.HasSeenTutorial |= StorageManTutorials.PromoBouquetIcon;
            }
        }

        private SceneObject GetTutorialArrow()
        {
            var arrows = Lobby.GiftBtn.FindByType<Arrow>();
            // Returns the first Arrow under the gift button, or null when none is found.
            return arrows != null && arrows.Count > 0 ? arrows[0] : null;
        }

        protected override void OnStop()
        {
            Lobby.GiftsCommand = null;
        }

        protected override void OnDispose()
        {
            // Ends the UpdateGiftsInfo subscription made in OnInitialize.
            _updateGiftsInfo.Dispose();
        }

        /// <summary>
        /// Holds one fetch outcome; when Error is true, Count is left out of the badge total.
        /// </summary>
        internal class GetGiftsResult
        {
            public int Count { get; set; }
            public int MaxGiftsCount { get; set; }
            public bool Error { get; set; }

            public GetGiftsResult(int count, int maxCount, bool error)
            {
                Count = count;
                MaxGiftsCount = maxCount;
                Error = error;
            }
        }
    }
}
