/*
 * Loads the user's social-network friends, lists those who do not use the app in a picker popup,
 * and sends invitations to the ones picked, completing with the ids of every friend sent in a
 * successful batch. OnInitialize builds the popup on the game context and wires its two events.
 * OnStart loads friends behind a loading overlay, fills the popup or switches it to its empty
 * state, then waits for the popup to close. Bulk and single sends both go through ProcessFriends,
 * which records sent friends in ProcessedFriendIds and updates the popup. ForTrigger changes
 * analytics paths and skips the popup's empty-state views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using SF.Common.Controllers.Infra;
using SF.Common.Network;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared;
using SF.Common;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts;
using BRITEVEX.Shared.Gifts.Model;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Analytics;
using SF.Common.UI;
using SF.Common.Utils;
using Core.Utils;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.Settings;
using UI.Common;
using Evtero;
using Evtero.Src.Utils;
using SOLMETOR.Areas.Generic;
using Guard = Evtero.Src.Utils.Guard;

namespace SOLMETOR.LobbyScreen.Gifts
{
    /// <summary>
    /// Completes with a string array holding the ids of invited friends.
    /// </summary>
    public class InviteFriendsController : ControllerWithResultBase<string[]>
	{
        private readonly RenvatraAnalytics _analytics;
	    private readonly ISocialNetwork _socialNetwork;
        private readonly FriendsAndGiftsTriggerSettings _settings;
	    private readonly UIFactory _uiFactory;
        private readonly WebImageLoader _webImageLoader;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ExecutionStrategies _executionStrategies;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly BonusApi _bonusApi;
        private readonly Game _game;
        private readonly ShowGenericPopupCommand<Unit> _showPopupCommand;

        protected FriendsPickerPopup Popup;
        /// <summary>
        /// A set, so a friend sent twice is counted once when its size is compared with
        /// _applicableFriendsCount.
        /// </summary>
        protected HashSet<string> ProcessedFriendIds = new HashSet<string>();
        /// <summary>
        /// Total count reported by LoadFriends; when ProcessedFriendIds reaches it, the popup
        /// switches to its empty state.
        /// </summary>
        private int _applicableFriendsCount;
        /// <summary>
        /// Starts from the "UserSettingsInvitedFriends" user setting, with an empty default; it is
        /// given each successful batch and disposed with the controller.
        /// </summary>
        private readonly IGiftedFriendsInspector _invitedFriendsInspector;

        public bool UseOverlay { get; set; } = true;
        public bool ForTrigger;
        /// <summary>
        /// Passed to SetPopupData when the popup is filled.
        /// </summary>
        public bool SelectAll;
        /// <summary>
        /// Interpolated into the trigger analytics paths while ForTrigger is true.
        /// </summary>
        public SendGiftsTrigger Trigger;

	    public InviteFriendsController(
	        RenvatraAnalytics analytics
	        ,ISocialNetwork socialNetwork
            ,FriendsAndGiftsTriggerSettings settings
            ,UIFactory uiFactory
	        ,WebImageLoader webImageLoader
            ,IOverlayFactory loadingOverlayFactory
            ,CommandFactory commandFactory
            ,ExecutionStrategies executionStrategies
            ,AppEventAggregator appEventAggregator
	        , BonusApi bonusApi
            ,UserSettingsProvider provider
	        ,Game game)
	    {
	        _analytics = analytics;
	        _socialNetwork = socialNetwork;
	        _settings = settings;
	        _uiFactory = uiFactory;
	        _webImageLoader = webImageLoader;
            _loadingOverlayFactory = loadingOverlayFactory;
	        // The popup command is resolved once here and reused for every error popup.
	        _showPopupCommand = commandFactory.Get<ShowGenericPopupCommand<Unit>>();
	        _executionStrategies = executionStrategies;
	        _appEventAggregator = appEventAggregator;
	        _bonusApi = bonusApi;
	        _game = game;
            _invitedFriendsInspector = new GiftedFriendsInspector(provider.GetProperty<string>("UserSettingsInvitedFriends", ""));
        }

        protected override async void OnInitialize()
	    {
            // The popup is built on the game context; Guard asserts the switch happened.
            await SwitchContext.To(_game);
	        Guard.EnsureThread(Guard.ThreadType.GameThread);

            Popup = new FriendsPickerPopup(_uiFactory.CreateAndInitialize<FriendsPicker>(), _uiFactory, _webImageLoader, _appEventAggregator);
            Popup.ProcessButtonClicked += OnProcessClicked;
            Popup.SendFriendClicked += OnSendInviteClicked;
        }

	    /// <summary>
	    /// A single-friend send uses the same path as the bulk button, as a one-element batch.
	    /// </summary>
	    private async void OnSendInviteClicked(FriendsPickerListModel friend)
	    {
            await ProcessFriends(new[] { friend });
	    }

        protected override async void OnStart()
        {
            // The overlay is disposed when this block ends, after the popup is shown but before
            // waiting for it to close.
            using (var overlay = this._loadingOverlayFactory.Show(ViewContext))
            {
                // Loading retries with a popup while there is no internet and returns null on a
                // recoverable exception or a PermissionNotGranted social error.
                var state = await Exec.AsyncBlock<Tuple<FriendsPickerListModel[], int>>(LoadFriends)
                    .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, default(Tuple<FriendsPickerListModel[], int>), StopToken))
                    .With(func => _executionStrategies.ReturnOnRecoverableException(func, default(Tuple<FriendsPickerListModel[], int>)))
                    .With(func => _executionStrategies.IgnoreException(func, default(Tuple<FriendsPickerListModel[], int>), (SocialNetworkException ex) => ex.ErrorType == SocialErrorType.PermissionNotGranted))
                    .Build().ConfigureAwait(false);
                // ConfigureAwait(false) may resume elsewhere, so control returns to the game
                // context before touching the popup.
                await SwitchContext.To(_game);
                // A null result from the strategies becomes an empty list with a count of zero.
                state = state ?? new Tuple<FriendsPickerListModel[], int>(new FriendsPickerListModel[0], 0);
                if (state.Item2 == 0)
                {
#pragma warning disable 4014
                    // Not awaited: after the empty list is applied, the continuation logs any
                    // failure and closes the current controller either way.
                    Popup.UpdateFields(state.Item1).ContinueWith(
                    t =>
                    {
                        t.Exception?.Handle(exception =>
                        {
                            Log.Error("Unhandled exception occured", exception);
                            return true;
                        });
                        Controller.CurrentController.Close();
                    });
#pragma warning restore 4014
                    OnZeroFriends();
                }
                _applicableFriendsCount = state.Item2;
                if (state.Item2 != 0)
                {
                    // Only a non-zero count fills the popup with the list and the "SEND" label.
                    Popup.SetPopupData(state.Item1, "SEND", SelectAll);
                }

                Popup.Show();
                // Runs after Show so the trigger timestamp and impression event mark an actually
                // shown popup.
                BeforePopupOpened();
            }

            var popupResult = await ViewContext.Show(Popup, StopToken);
            // Close analytics fire only for a completed result; Complete runs in every case,
            // possibly with an empty array.
            if (popupResult.IsCompleted)
            {
                OnPopupClosed();
            }
            Complete(ProcessedFriendIds.ToArray());
        }

        private void PlayBtnClickSound()
        {
            _appEventAggregator.UISound.OnNext("spin_click");
		}

	    protected override void OnStop()
	    {
	    }

	    protected override void OnDispose()
	    {
            _invitedFriendsInspector.Dispose();
            Popup.Dispose();
	    }

        protected async void OnProcessClicked()
	    {
	        // The selection is copied into an array before the await, so the batch stays fixed
	        // while the send runs.
	        var friends = Popup.SelectedFriends.ToArray();
            await ProcessFriends(friends);
        }

        private async Task ProcessFriends(FriendsPickerListModel[] selectedFriends)
        {
            // The view context is locked for the send so the overlay and any error popup use it;
            // both are released when the block ends.
            var lockedContext = await ViewContext.Lock();
            using (lockedContext)
            using (var overlay = this._loadingOverlayFactory.Show(lockedContext))
            {
                // Every failure path yields 0: a cancelled social request is ignored, an API error
                // and a recoverable error show the "could not be sent" popup, and any other
                // exception is logged.
                var results = await Exec.AsyncBlock(() => ProcessImpl(selectedFriends))
                    .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext, 0, StopToken))
                    .With(func => _executionStrategies.IgnoreException(func, 0, (SocialNetworkException ex) => ex.ErrorType == SocialErrorType.Cancelled))
                    .With(func => _executionStrategies.IgnoreException(func, 0, (ApiResponseException ex) =>
                    {
                        ShowProcessApiErrorPopup(lockedContext, ex);
                        return true;
                    }))
                    .With(func => _executionStrategies.ExecuteOnRecoverableException(func, () => ShowProcessErrorPopup(lockedContext), 0))
                    .With(func => _executionStrategies.ExecuteOnException(func, () => Task.Run(()=> { }), (Exception exception) =>
                    {
                        Log.Error("Unhandled exception occured", exception);
                        return true;
                    }, 0))
                    .Build();
                // Any positive result records the whole batch: with three friends selected and a
                // result of 1, all three ids are added and unchecked.
                if (results > 0)
                {
                    foreach (var selectedFriend in selectedFriends)
                    {
                        selectedFriend.IsChecked = false;
                        ProcessedFriendIds.Add(selectedFriend.Id);
                    }
                    _invitedFriendsInspector.AddFriends(selectedFriends);
                    Popup.UpdateProgress(ProcessedFriendIds);
                    // For example, with a count of 5, once five distinct ids are recorded the
                    // popup switches to its empty state.
                    if (ProcessedFriendIds.Count == _applicableFriendsCount)
                    {
                        OnZeroFriends();
                    }
                }
            }
         }

        protected async Task<int> ProcessImpl(FriendsPickerListModel[] friends)
        {
            // All ids go in one request with a fixed message; the returned number decides whether
            // the batch counts as sent.
            var result =  await _socialNetwork.InviteFriendsAsync(new SocialMessage("Come to play Vegas Downtown Slots!"), friends.Select(f=>f.Id));
            // Trigger sends use a path that includes the Trigger value; other sends use a fixed
            // path.
            _analytics.TrackUI(ForTrigger
                ? $"/invite/trigger-{Trigger}/sent/"
                : "/invite/sent/");
            _analytics.LogEvent(() => new TriggeredPopupActionInviteFriendsCompletedEvent());
            return result;
        }

        protected Task ShowProcessApiErrorPopup(IViewContext lockContext, ApiResponseException exception)
		{
            return ShowProcessErrorPopup(lockContext);
        }

		protected async Task ShowProcessErrorPopup(IViewContext lockedContext)
		{
			await this._showPopupCommand.Execute(lockedContext, StopToken, "Oops!", "Your invite could not be sent.\r\nPlease try again.", new[]{"OK"}, true, true);
		}

        protected void OnAreadySentToAllFriends()
        {
            Popup.AlreadySentToAll();
        }

        protected void OnZeroFriends()
        {
            // The impression-fail event is logged even in trigger mode; only the popup change is
            // skipped there.
            _analytics.LogEvent(() => new TriggeredPopupInviteFriendsImpressionFailEvent());
            if (ForTrigger)
            {
                return;
            }
            Popup.NoFriends();
        }

        protected void OnNoFriendsToSent()
        {
            // Same as OnZeroFriends, except that outside trigger mode the popup shows its
            // already-sent-to-all state.
            _analytics.LogEvent(() => new TriggeredPopupInviteFriendsImpressionFailEvent());
            if (ForTrigger)
            {
                return;
            }
            OnAreadySentToAllFriends();
        }

        protected void BeforePopupOpened()
        {
            if (ForTrigger)
            {
                // Stores local time as the last time the trigger popup was shown.
                _settings.InviteFriendsLastTimestamp = DateTime.Now;
                _analytics.LogEvent(() => new TriggeredPopupInviteFriendsImpressionSuccessEvent());
            }
        }

        protected void OnPopupClosed()
        {
            if (ForTrigger)
            {
                _analytics.TrackUI($"/invite/trigger-{Trigger}/closed/");
                _analytics.LogEvent(() => new TriggeredPopupActionInviteFriendsCancelEvent());
            }
        }

		protected async Task<Tuple<FriendsPickerListModel[], int>> LoadFriends()
		{
            // Friends are sorted by first name and start checked; a missing picture URL falls back
            // to the network's avatar delegate for the requested size.
            var nonAppFriends = await _socialNetwork.GetFriends(SocialNetworkFriend.Kind.NonAppFriend).ConfigureAwait(false);
            var nonGameFriends = nonAppFriends
                .Where(f => !f.IsAppUser)
                .OrderBy(f => f.FirstName)
                .Select(f => new FriendsPickerListModel(
                    (id, width, heigth) => f.PictureUrl ?? _socialNetwork.GetUserAvatarUriDelegate.Invoke(id, width, heigth))
                {
                    Id = f.Id,
                    FirstName = f.FirstName,
                    LastName = f.LastName,
                    IsChecked = true
                })
                .ToArray();
		    var appFriends = await _socialNetwork.GetFriends(SocialNetworkFriend.Kind.AppFriend).ConfigureAwait(false);
            // The count is both raw list sizes added together, not the picker's length: four
            // non-app friends with one flagged IsAppUser plus two app friends give three picker
            // entries and a count of 6.
            return new Tuple<FriendsPickerListModel[], int>(nonGameFriends, nonAppFriends.Count + appFriends.Count);
        }
	}
}
