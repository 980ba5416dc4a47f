/*
 * Drives a friends-and-leaderboard popup that is created on initialize, shown on start, and
 * completes with Unit.Nothing once the view's Show task finishes or when the friends permission is
 * refused. Popup buttons are wired to handlers for inviting, connecting to the social network,
 * granting the friends permission and sending coin or spin gifts. Each of these handlers locks the
 * view context, shows an overlay and retries on lost connectivity. Data loading fills the global
 * leaderboard and the friends list side by side. The friends call records whether the permission
 * is held in _hasFriendsPermission, which later decides how the invite button behaves.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Core.Controllers.Infra.Events;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.Friends.UI;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Navigation.Events;

#endregion

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
    public class FriendsPopupController : ControllerWithResultBase {
        private readonly RenvatraAnalytics _analytics;
        private readonly UIFactory _uiFactory;
        private readonly GameSession _session;
        private readonly ISocialNetwork _socialNetwork;
        private readonly LobbyApi _lobbyApi;
        private readonly IOverlayFactory _overlayFactory;
        private readonly GiftManager _giftManager;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly ControllerFactory _controllerContext;

        /// <summary>
        /// Created in OnInitialize and disposed in OnDispose; every handler and loader below
        /// assumes it already exists.
        /// </summary>
        private FriendsLeadersPopup _popup;

        /// <summary>
        /// Set to ScoreBoard in OnInitialize and passed to the analytics events logged on the
        /// permission button and on stop.
        /// </summary>
        private FbDialogTypes _eventStreamDialogType;
        /// <summary>
        /// Stays false until LoadDataAsync gets a friends list without an exception, and is set
        /// back to false when the network reports PermissionNotGranted.
        /// </summary>
        private bool _hasFriendsPermission;

        public FriendsPopupController(RenvatraAnalytics analytics,
            UIFactory uiFactory, GameSession session,
            ISocialNetwork socialNetwork, LobbyApi lobbyApi,
            IOverlayFactory overlayFactory,
            GiftManager giftManager, ExecutionStrategies executionStrategies,
            ControllerFactory controllerContext) {
            _analytics = analytics;
            _uiFactory = uiFactory;
            _session = session;
            _socialNetwork = socialNetwork;
            _lobbyApi = lobbyApi;
            _overlayFactory = overlayFactory;
            _giftManager = giftManager;
            _executionStrategies = executionStrategies;
            _controllerContext = controllerContext;
        }

        /// <summary>
        /// The popup must exist before OnStart, since OnStart either loads data into it or switches
        /// it to standalone mode.
        /// </summary>
        protected override void OnInitialize() {
            _popup = _uiFactory.CreateAndInitialize<FriendsLeadersPopup>();

            _popup.InviteClicked += OnInviteClicked;
            _popup.ConnectToFbClicked += OnConnectToFbClicked;
            _popup.ProvidePermissionsClicked += OnProvidePermissionsClicked;

            this._popup.SendFreeCoinsClicked += this.OnSendFreeCoinsClicked;
            this._popup.SendFreeSpinsClicked += this.OnSendFreeSpinsClicked;

            _eventStreamDialogType = FbDialogTypes.ScoreBoard;
        }

        /// <summary>
        /// The locked context keeps other UI from interleaving while the permission request runs
        /// under the overlay. A false result, from the request or the retry strategy, completes the
        /// controller instead of reloading.
        /// </summary>
        private async void OnProvidePermissionsClicked() {
            LogProvidePermissionsClick();

            using (IViewContext lockedContext = await ViewContext.Lock()) {
                using (this._overlayFactory.Show(lockedContext)) {
                    bool success = await Exec.AsyncBlock(() =>
                            this._socialNetwork.AcquirePermission("friends", new[] { SocialNetworkPermission.Friends }))
                        .With(func => this._executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext, false, this.StopToken))
                        .Build();

                    if (success) {
                        // Reloads both lists, so the friends list can now be fetched with the new
                        // permission.
                        this.LoadDataAsync();
                    }
                    else {
                        this.Complete(Unit.Nothing);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the permission button and the invite flow, so both report the same dialog
        /// action.
        /// </summary>
        private void LogProvidePermissionsClick() {
            this._analytics.TrackUI("/scoreboard/fb-20-popup/next-button/");
            this._analytics.LogEvent(() => new PreLoginFbDialogActionCompleted(this._eventStreamDialogType));
        }

        /// <summary>
        /// Runs the login controller with an account built from the current session. A LoginEvent
        /// bubbles up only when that controller completes with a non-null user; a cancel or a null
        /// result does nothing here.
        /// </summary>
        private async void OnConnectToFbClicked() {
            OperationResult<SocialNetworkUserInfo> creationResult = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(this._controllerContext,
                this._overlayFactory, c => {
                    c.StandaloneAccountInfo = new AccountInfo(this._session.Session, this._session.UserInfo);
                    c.Source = "friends";
                });

            if (creationResult.IsCompleted && creationResult.Result != null) {
                this._analytics.TrackUI("/fconnect/from-friends/");
                this.DispatchBubblingEvent(new LoginEvent(creationResult.Result));
            }
        }

        /// <summary>
        /// The block returns true only if SendGift finishes without throwing. A recoverable
        /// exception is turned into false, so the model keeps its old status and the callback is
        /// skipped.
        /// </summary>
        private async void OnSendFreeSpinsClicked(FriendListItemModel friendListItemModel, Action callback) {
            using (IViewContext lockedContxt = await this.ViewContext.Lock()) {
                using (this._overlayFactory.Show(lockedContxt)) {
                    bool success = await Exec.AsyncBlock(async () => {
                            await this._giftManager.SendGift(CouponType.Spins5, friendListItemModel.Id);

                            return true;
                        })
                        .With(func => this._executionStrategies.RetryIfNoInternetWithPopup(func, lockedContxt, false, this.StopToken))
                        .With(func => this._executionStrategies.ReturnOnRecoverableException(func, false))
                        .Build();

                    if (success) {
                        // The status is set before the callback so the view sees the sent state
                        // when it refreshes the row.
                        friendListItemModel.GiftStatus = FriendListItemModel.GiftState.SentSpins;
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the spins handler; only the coupon type and the resulting gift state
        /// differ.
        /// </summary>
        private async void OnSendFreeCoinsClicked(FriendListItemModel friendListItemModel, Action callback) {
            using (IViewContext lockedContxt = await this.ViewContext.Lock()) {
                using (this._overlayFactory.Show(lockedContxt)) {
                    bool success = await Exec.AsyncBlock(async () => {
                            await this._giftManager.SendGift(CouponType.Coins, friendListItemModel.Id);

                            return true;
                        })
                        .With(func => this._executionStrategies.RetryIfNoInternetWithPopup(func, lockedContxt, false, this.StopToken))
                        .With(func => this._executionStrategies.ReturnOnRecoverableException(func, false))
                        .Build();

                    if (success) {
                        friendListItemModel.GiftStatus = FriendListItemModel.GiftState.SentCoins;
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// Without the friends permission, a permission controller first shows
        /// InviteYourFriendsPopup and listens to its OnNextClick through the Subscribe and
        /// Unsubscribe delegates. With the permission, the invite popup opens directly.
        /// </summary>
        private async void OnInviteClicked() {
            this._analytics.TrackUI("/friends/invite/");

            if (!this._hasFriendsPermission) {
                OperationResult<AquireFrindPermissionResult> result = await this
                    .CreateAndAddController<AquireFriendPermissionController<InviteYourFriendsPopup, Unit>,
                        AquireFrindPermissionResult>(this._controllerContext, this._overlayFactory,
                    c => {
                        c.Subscribe = (p, e) => p.OnNextClick += e;
                        c.Unsubscribe = (p, e) => p.OnNextClick -= e;
                        c.Source = "invite friends";
                    });

                // Accept reloads data and opens the invite popup, and Denied completes this
                // controller. NoInternet changes nothing and is the only completed result that
                // skips the analytics log.
                if (result.IsCompleted) {
                    switch (result.Result) {
                        case AquireFrindPermissionResult.Accept:
                            this.LoadDataAsync();
                            this.OpenInviteFriendsPopup();
                            break;
                        case AquireFrindPermissionResult.Denied:
                            this.Complete(Unit.Nothing);
                            break;
                    }

                    if (result.Result != AquireFrindPermissionResult.NoInternet) {
                        LogProvidePermissionsClick();
                    }
                }
            }
            else {
                this.OpenInviteFriendsPopup();
            }
        }

        /// <summary>
        /// Awaited only to run the controller; its string[] result is not used here.
        /// </summary>
        private async void OpenInviteFriendsPopup() {
            await this.CreateAndAddController<InviteFriendsPopupController, string[]>(this._controllerContext,
                    this._overlayFactory);
        }

        /// <summary>
        /// Only token logins load data before the popup is shown; any other login mode shows the
        /// standalone view with no data requests.
        /// </summary>
        protected override async void OnStart() {
            if (this._session.LoginMode == LoginMode.Token) {
                this.LoadDataAsync();
            }
            else {
                this._popup.ShowSaMode();
            }

            await this.ViewContext.Show(this._popup, this.StopToken);
            this.Complete(Unit.Nothing);
        }

        /// <summary>
        /// PrepareLeaderboardData is async void and is not awaited, so the leaderboard and the
        /// friends list load at the same time and each fills its own part of the popup.
        /// </summary>
        private async void LoadDataAsync() {
            this._popup.ShowLoaders();
            this.PrepareLeaderboardData();

            IReadOnlyList<SocialNetworkFriend> friends;

            try {
                friends = await Exec.AsyncBlock(() => this._socialNetwork.GetFriends())
                    .With(func => this._executionStrategies.RetryIfNoInternetWithPopup(func, this.ViewContext, null, this.StopToken))
                    .Build();
            }
            catch (SocialNetworkException ex) {
                // A missing permission switches to the no-permission view and clears the flag. Any
                // other social network error shows both lists as empty with null, which also
                // replaces any leaderboard already shown.
                if (ex.ErrorType == SocialErrorType.PermissionNotGranted) {
                    this.LogNoPermissionFriends();
                    this._popup.ShowNoPermissionMode();
                    this._hasFriendsPermission = false;
                }
                else {
                    this._popup.ShowLeaders(null);
                    this._popup.ShowFriends(null);
                }

                return;
            }

            this._hasFriendsPermission = true;

            // A null friends list clears only the friends part; the leaderboard still arrives from
            // PrepareLeaderboardData.
            if (friends == null) {
                this._popup.ShowFriends(null);

                return;
            }

            // A recoverable failure yields null, so the popup receives null friends rather than a
            // partial list.
            FriendListItemModel[] friensToShow = await Exec.AsyncBlock(() => this.LoadFriendsDataUnsafe(friends))
                .With(func => this._executionStrategies.RetryIfNoInternetWithPopup(func, this.ViewContext, null, this.StopToken))
                .With(func => this._executionStrategies.ReturnOnRecoverableException(func, null))
                .Build();

            this._popup.ShowFriends(friensToShow);
        }

        private void LogNoPermissionFriends() {
            this._analytics.TrackUI("/scoreboard/FB-20-Popup/");
            this._analytics.LogEvent(() => new PreLoginFbDialogImpressionSuccess(FbDialogTypes.ScoreBoard));
        }

        /// <summary>
        /// A recoverable failure yields null leaders, which are passed to the popup as they are.
        /// </summary>
        private async void PrepareLeaderboardData() {
            LeaderboardListItemModel[] leaders = await Exec.AsyncBlock(this.LoadLeaderboardDataUnsafe)
                .With(func => this._executionStrategies.RetryIfNoInternetWithPopup(func, this.ViewContext, null, this.StopToken))
                .With(func => this._executionStrategies.ReturnOnRecoverableException(func, null))
                .Build();

            this._popup.ShowLeaders(leaders);
        }

        /// <summary>
        /// The call passes an empty id sequence. ConfigureAwait(false) lets the sorting run off the
        /// calling context; the caller's own await resumes where it started.
        /// </summary>
        private async Task<LeaderboardListItemModel[]> LoadLeaderboardDataUnsafe() {
            IReadOnlyList<UserHighscore> highScores =
                await this._lobbyApi.GetHighscores(Enumerable.Empty<string>()).ConfigureAwait(false);

            // OrderByDescending is stable, so rows with equal levels keep the server's order.
            LeaderboardListItemModel[] leaders = highScores
                .Select(this.Create)
                .OrderByDescending(s => s.Level)
                .ToArray();

            // Places are 1-based and never shared: levels 30, 12, 12 get places 1, 2, 3.
            for (int i = 0; i < leaders.Length; i++) {
                leaders[i].Place = i + 1;
            }

            return leaders;
        }

        private async Task<FriendListItemModel[]> LoadFriendsDataUnsafe(IReadOnlyList<SocialNetworkFriend> friends) {
            // The current user is added only when the friends list is not empty, so an empty list
            // yields an empty result with no self row. The entry is built from the session
            // profile.
            IEnumerable<SocialNetworkFriend> friendsWithMe = friends.Count == 0
                ? friends
                : friends.Union(Enumerable.Repeat(new SocialNetworkFriend {
                    Id = this._session.SocialNetworkProfile.Id,
                    FirstName = this._session.SocialNetworkProfile.FirstName,
                    LastName = this._session.SocialNetworkProfile.LastName,
                    IsAppUser = true
                }, 1));

            // The highscores request starts before the receivers request is awaited, so the two
            // calls overlap.
            Task<IReadOnlyList<UserHighscore>> highScoresTask = this._lobbyApi.GetHighscores(friendsWithMe.Select(f => f.Id));
            IReadOnlyList<string> giftRecievers = await this._lobbyApi.GetTodayReceivers();
            IReadOnlyList<UserHighscore> scores = await highScoresTask;

            // Join is an inner join on the social id, so a friend with no highscore row is left
            // out. A friend counts as already gifted if they are in today's receivers or
            // CanSendGiftTo returns false.
            FriendListItemModel[] friendsToShow = friendsWithMe
                .Join(scores, o => o.Id, i => i.sn_id,
                    (friend, score) => this.CreateFriend(score, friend, giftRecievers.Contains(friend.Id) || !this._giftManager.CanSendGiftTo(friend.Id)))
                .OrderByDescending(s => s.Level)
                .ToArray();

            // Same 1-based numbering as the leaderboard, applied after sorting by level.
            for (int i = 0; i < friendsToShow.Length; i++) {
                friendsToShow[i].Place = i + 1;
            }

            return friendsToShow;
        }

        /// <summary>
        /// IsMe is false when the session has no social profile; otherwise it compares ids.
        /// </summary>
        private LeaderboardListItemModel Create(UserHighscore score)
            => new LeaderboardListItemModel(this._socialNetwork.GetUserAvatarUriDelegate) {
                Id = score.sn_id,
                FirstName = score.first_name,
                Level = score.level,
                IsMe = this._session.SocialNetworkProfile != null && score.sn_id == this._session.SocialNetworkProfile.Id
            };

        /// <summary>
        /// The social network's first name takes priority, and the highscore's first_name is used
        /// only when that is null.
        /// </summary>
        private FriendListItemModel CreateFriend(UserHighscore score, SocialNetworkFriend friend, bool hasAlreadyRecievedGift)
            => new FriendListItemModel(this._socialNetwork.GetUserAvatarUriDelegate) {
                Id = score.sn_id,
                FirstName = friend.FirstName ?? score.first_name,
                Level = score.level,
                Balance = score.balance,
                GiftStatus = hasAlreadyRecievedGift ? FriendListItemModel.GiftState.RecievedFreeBonus : FriendListItemModel.GiftState.Default,
                IsMe = score.sn_id == this._session.SocialNetworkProfile.Id
            };

        /// <summary>
        /// Logs a cancel with the dialog type stored at initialize.
        /// </summary>
        protected override void OnStop() {
            this._analytics.TrackUI("/scoreboard/FB-20-Popup/X-button/");
            this._analytics.LogEvent(() => new PreLoginFbDialogActionCancel(this._eventStreamDialogType));
        }

        /// <summary>
        /// Releases the popup created in OnInitialize.
        /// </summary>
        protected override void OnDispose() {
            this._popup.Dispose();
        }
    }
}
