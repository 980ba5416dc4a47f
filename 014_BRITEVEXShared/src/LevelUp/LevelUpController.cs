/*
 * Runs the level-up flow as a controller that completes with no value. OnInitialize builds the
 * level-up popup and its coin animation from Info, and it builds a social intro popup only when
 * the Total Rewards Social conditions hold at level 4. OnStart then runs these steps in order: the
 * level-up modal, an optional share event, an optional Facebook friends permission request, the
 * social intro popup, analytics, game-unlock bundle processing and a reload of offers. Info and
 * TrsService must be set before initialization, because both are read there without a null check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Communicator.Core;
using Core;
using Core.Controllers.Infra;
using Core.Controllers.Infra.Events;
using Evtero;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Friends;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.Friends.UI;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared.Tournamania.Views;
using RemoteResources;

namespace BRITEVEX.Shared.LevelUp
{
    public class LevelUpController : ControllerWithResultBase
    {
        readonly ISocialNetwork _socialNetwork;
        readonly GamerSettings _gamerSettings;
        readonly ControllerFactory _controllerFactory;
        readonly UIFactory _uiFactory;
        readonly IOverlayFactory _overlayFactory;
        readonly RenvatraAnalytics _renvatraAnalytics;
        readonly GameSession _gameSession;
        readonly LoyaltyService _loyaltyService;
        readonly IRemoteResourceManager<int, RemoteResource> _remoteResourceManager;
        readonly PersonalOffersService _personalOffersService;
        readonly ExecutionStrategies _executionStrategies;
        readonly CommandFactory _commandFactory;

        /// <summary>
        /// These views are created in OnInitialize and disposed in OnDispose. The social intro
        /// popup stays null unless ApplyTotalRewardsSocialView creates it, and null makes
        /// ShowSocialIntroPopup do nothing.
        /// </summary>
        private LevelUpPopup _popup;
        private LevelUpCoins _coinsAnimation;
        private SocialIntroPopup _socialIntroPopup;

        public LevelUpPopupInfo Info { get; set; }

        public LevelUpController(ISocialNetwork socialNetwork,
                                 GamerSettings gamerSettings,
                                 ControllerFactory controllerFactory,
                                 UIFactory uiFactory,
                                 IOverlayFactory overlayFactory,
                                 RenvatraAnalytics renvatraAnalytics,
                                 GameSession gameSession,
                                 LoyaltyService loyaltyService,
                                 IRemoteResourceManager<int, RemoteResource> remoteResourceManager,
                                 PersonalOffersService personalOffersService,
                                 ExecutionStrategies executionStrategies,
                                 CommandFactory commandFactory)
        {
            _socialNetwork = socialNetwork;
            _gamerSettings = gamerSettings;
            _controllerFactory = controllerFactory;
            _uiFactory = uiFactory;
            _overlayFactory = overlayFactory;
            _renvatraAnalytics = renvatraAnalytics;
            _gameSession = gameSession;
            _loyaltyService = loyaltyService;
            _commandFactory = commandFactory;
            _remoteResourceManager = remoteResourceManager;
            _personalOffersService = personalOffersService;
            _executionStrategies = executionStrategies;
        }

        protected override void OnInitialize()
        {
            // The popup must exist and hold Info before ApplyTotalRewardsSocialView runs, because
            // that method changes the popup and reads Info.Level.
            _popup = _uiFactory.CreateAndInitialize<LevelUpPopup>();
            _popup.WithData(Info);

            ApplyTotalRewardsSocialView();

            _coinsAnimation = _uiFactory.CreateAndInitialize<LevelUpCoins>();
            _popup.WithAnimationScene(_coinsAnimation);
        }

        /// <summary>
        /// The method is async void, so the caller is not told when it ends, and exceptions here
        /// are not returned to it. The steps are awaited one after another, so at most one modal is
        /// shown at a time.
        /// </summary>
        protected override async void OnStart()
        {
            var sharingResult = await ViewContext.ShowModal(_popup, StopToken);

            // A share event is sent only when the modal finished normally and the user chose to
            // close and share. A cancelled modal skips it but still goes on to the later steps.
            if (sharingResult.IsCompleted && sharingResult.Result == SharingPopupResult.CloseAndShare)
            {
                DispatchBubblingEvent(new GiftSharingEvent(new LevelUpSharing(Info.Level, Info.CoinsGift)));
            }

            await RequestFriendPermission();
            await ShowSocialIntroPopup();

            //renvatra analytic
            _renvatraAnalytics.SendLevelUpEvent(Info.Level);

            // Info.Level is cast to int for the unlock check that compares against the user's
            // current loyalty status.
            HandleLevelChange((int)Info.Level, _loyaltyService.SocialStatus);

            // ReloadUserOffers is not awaited, so Complete runs while the offers may still be
            // loading.
            ReloadUserOffers();

            Complete(Unit.Nothing);
        }

        async Task RequestFriendPermission()
        {
            // The value is true only for a Facebook login that does not yet have the friends
            // permission. The permission lookup runs only in that login mode, because && stops
            // early otherwise.
            var hasFbPermission = _gameSession.LoginMode == LoginMode.Facebook && !await _socialNetwork.HasPermission(SocialNetworkPermission.Friends);
            // The user must have launched the game more than once and must have reached one of the
            // listed milestone levels. For example, level 50 on a third launch qualifies, while
            // level 49 gets -1 from IndexOf and does not.
            var initialPopupCoundition = _gamerSettings.LaunchCount > 1 && Array.IndexOf(new long[] { 10, 20, 50, 100, 125, 150, 175, 200 }, Info.Level) != -1;

            if (hasFbPermission && initialPopupCoundition)
            {
                var result = await ControllerExtensions.CreateAndAddController<AquireFriendPermissionController<BragToFriendsPopup, Unit>, AquireFrindPermissionResult>(this, _controllerFactory, _overlayFactory, r =>
                {
                    r.Subscribe = (p, e) => p.OnNextClick += e;
                    r.Unsubscribe = (p, e) => p.OnNextClick -= e;
                    r.Source = "level up";
                });

                // The friends popup opens only after the permission step completed and the user
                // accepted.
                if (result.IsCompleted && result.Result == AquireFrindPermissionResult.Accept)
                {
                    await ControllerExtensions.CreateAndAddController<FriendsPopupController, Unit>(this, _controllerFactory, _overlayFactory);
                }
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            // The social intro popup is optional and is disposed only if it was created. The two
            // views below are always created in OnInitialize, so they are disposed without a
            // check.
            OnDisposeForTrs();
            _popup.Dispose();
            _coinsAnimation.Dispose();
        }

        public void HandleLevelChange(int userLevel, LoyaltyStatus loyaltyStatus)
        {
            // Collects the available, non-embedded games that are still locked at this level and
            // loyalty status.
            var newlyLockedGames = _gameSession.Games.All.Where(g => g.IsAvailable && !g.IsEmbedded && !g.IsUnlocked(userLevel, loyaltyStatus)).ToList();
            var lockedGameIds = newlyLockedGames.Select(r => r.GameId).ToList();

            // Picks the first game that unlocks at the next level, is in that locked list and
            // needs no app update. For example, at level 9 a locked game that unlocks at 10 is
            // chosen.
            var newlyUnlockedGame = _gameSession.Games.FindByUnlockLevel(userLevel + 1).FirstOrDefault(g => lockedGameIds.Contains(g.GameId) && !g.AppUpdateRequired);

            // When no game is chosen, the flag is false and 0 is passed as the game id.
            _remoteResourceManager.ProcessNewUnlockedBundles(lockedGameIds, newlyUnlockedGame != null, newlyUnlockedGame != null ? newlyUnlockedGame.GameId : 0);
        }

        private async void ReloadUserOffers()
        {
            await _personalOffersService.ReloadUserOffers();
        }

        #region Total Rewards Social

        public TrsService TrsService { get; set; }

        public void ApplyTotalRewardsSocialView()
        {
            // The Total Rewards Social view applies only when the feature is enabled and neither
            // the loyalty service nor TrsService is in maintenance.
            if (TrsService.Enabled && !_loyaltyService.IsMaintenance && !TrsService.IsMaintenance)
            {
                _popup.ApplyTotalRewardsSocialView();

                // The social intro popup is created only at exactly level 4.
                if (Info.Level == 4)
                {
                    _socialIntroPopup = _uiFactory.CreateAndInitialize<SocialIntroPopup>();
                    UpdateSocialIntroPopup();
                }
            }
        }

        void OnDisposeForTrs()
        {
            if (_socialIntroPopup != null)
            {
                _socialIntroPopup.Dispose();
            }
        }

        void UpdateSocialIntroPopup()
        {
            // The view is chosen by matching the session's registration state string. A first name
            // is passed only for a Facebook login, and an empty string is passed otherwise.
            if (_gameSession.RegistrationState == "NEW_TELRANIA_USER")
            {
                _socialIntroPopup.ApplyNewUserView(_loyaltyService.SocialStatus);
            }
            else if (_gameSession.RegistrationState == "NEW_RENVATRA_USER")
            {
                _socialIntroPopup.ApplyTelraniaUserView(
                    _loyaltyService.SocialStatus,
                    _gameSession.LoginMode == LoginMode.Facebook ? _gameSession.UserInfo.first_name : string.Empty);
            }
            else
            {
                _socialIntroPopup.ApplyRenvatraUserView(_loyaltyService.SocialStatus, _loyaltyService.SocialStatus);
            }
        }

        public async Task ShowSocialIntroPopup()
        {
            if (_socialIntroPopup != null)
            {
                Action<LoyaltyStatus, LoyaltyStatus> callback = null;
                // While the modal is open, the first loyalty status change refreshes the popup's
                // view. The callback unsubscribes itself, so it runs at most once.
                callback = (s1, s2) =>
                {
                    _loyaltyService.StatusChanged -= callback;

                    UpdateSocialIntroPopup();
                };
                _loyaltyService.StatusChanged += callback;

                OperationResult<SocialIntroPopup.Result> result;
                try
                {
                    result = await ViewContext.ShowModal(_socialIntroPopup, StopToken);
                }
                finally
                {
                    // The callback is removed here in case no status change happened during the
                    // modal. This also stops the handler from outliving the popup when ShowModal
                    // throws.
                    _loyaltyService.StatusChanged -= callback;
                }

                // A blocking overlay is shown while the server is told that the introduction was
                // shown. The notification is retried through a no-internet popup and happens
                // whatever button closed the popup.
                var tempEmptyMenu = _overlayFactory.Show(ViewContext);
                try
                {
                    await Exec.AsyncBlock(async () =>
                    {
                        await TrsService.NotifyAboutIntroductionPopup();
                    })
                    .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, StopToken))
                    .Build();
                }
                finally
                {
                    if (tempEmptyMenu != null) tempEmptyMenu.Dispose();
                }

                // Maintenance is checked again here because the status may have changed while the
                // popup and the notification were pending. If either service is now in
                // maintenance, the user sees a maintenance popup instead of the widget.
                if (result.IsCompleted && (result.Result == SocialIntroPopup.Result.LearnMore || result.Result == SocialIntroPopup.Result.OpenWidget))
                {
                    if (_loyaltyService.IsMaintenance == true || TrsService.IsMaintenance == true)
                    {
                        await ControllerExtensions.CreateAndShowPopup(this, _overlayFactory, () => _uiFactory.CreateAndInitialize<MaintenanceWithTitlePopup>());
                    }
                    else
                    {
                        await _commandFactory.Get<OpenOneRewardWidgetCommand>().Execute(this, null, "");
                    }
                }
            }
        }

        #endregion
    }
}
