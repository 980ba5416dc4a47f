/*
 * Drives a friend-picker flow that loads candidate friends, lets the user act on a selection, and
 * completes with the ids of every friend processed. OnStart loads friends behind a loading overlay
 * and either shows the popup or branches to a no-friends path. Each click of the popup's process
 * button then runs ProcessImpl through layered retry and error strategies. Successful batches
 * accumulate in ProcessedFriendIds, which becomes the controller's result. Subclasses supply
 * loading, processing and the error and all-done popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Components;
using Evtero.Ext;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Gifts.View;
using BRITEVEX.Shared.Gifts.View.FriendsPicker;

// ReSharper disable once CheckNamespace

namespace BRITEVEX.Shared.Gifts.Controller
{
    public abstract class FriendsPickerProcessingControllerBase : ControllerWithResultBase<string[]>
    {
        private readonly UIFactory _uiFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly ExecutionStrategies _executionStrategies;

        protected FriendsPickerPopup Popup;

        /// <summary>
        /// Ids of friends whose batch returned a positive count. Entries are never removed, so the
        /// result array can hold ids from several separate clicks.
        /// </summary>
        protected HashSet<string> ProcessedFriendIds = new HashSet<string>();

        /// <summary>
        /// Number of friends offered in the popup. Once ProcessedFriendIds reaches this size the
        /// flow finishes from inside the click handler.
        /// </summary>
        private int _applicableFriendsCount;

        /// <summary>
        /// When set, the default no-friends handlers return a completed task instead of showing a
        /// popup.
        /// </summary>
        public bool ForTrigger;

        public bool SelectAll;

        protected FriendsPickerProcessingControllerBase(UIFactory uiFactory, IOverlayFactory loadingOverlayFactory,
            ExecutionStrategies executionStrategies)
        {
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _executionStrategies = executionStrategies;
        }

        protected override void OnInitialize()
        {
            // The click subscription is made here, so the popup must be initialized before OnStart
            // shows it.
            Popup = _uiFactory.CreateAndInitialize<FriendsPickerPopup>();
            Popup.ProcessButtonClicked += OnProcessClicked;
        }

        protected override async void OnStart()
        {
            Tuple<FriendsPickerListModel[], int> result;
            using (_loadingOverlayFactory.Show(ViewContext))
            {
                // LoadFriends runs inside a retry-on-no-internet wrapper, which is itself wrapped
                // in recoverable-exception handling. Both wrappers fall back to the tuple's
                // default, which is null.
                result = await
                    Exec.AsyncBlock(LoadFriends)
                        .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, default(Tuple<FriendsPickerListModel[], int>), StopToken))
                        .With(func => _executionStrategies.ReturnOnRecoverableException(func, default(Tuple<FriendsPickerListModel[], int>)))
                        .Build()
                        .ConfigureAwait(false);
                await SwitchContext.To(Popup.Game);
                // A null result means loading failed or was abandoned, so the controller completes
                // without showing any popup.
                if (result == null)
                {
                    Complete(ProcessedFriendIds.ToArray());
                    return;
                }

                var friends = result.Item1;
                _applicableFriendsCount = friends.Length;

                // SetPopupData is skipped for an empty list, and the branch after the overlay
                // closes handles that case.
                if (friends.Length != 0)
                {
                    Popup.SetPopupData(friends, "SEND", SelectAll);
                }
            }

            await SwitchContext.To(Popup.Game);

            // Item2 is the total number of friends, and Item1 holds only the applicable ones. For
            // example, 0 applicable out of 0 total goes to OnZeroFriends, while 0 out of 7 goes to
            // OnNoFriendsToSent.
            if (_applicableFriendsCount == 0)
            {
                if (result.Item2 == 0)
                {
                    await OnZeroFriends();
                }
                else
                {
                    await OnNoFriendsToSent();
                }
            }
            else
            {
                BeforePopupOpened();
                var popupResult = await ViewContext.Show(Popup, StopToken);
                // OnPopupClosed runs only if the show completed, not when the stop token cut it
                // short.
                if (popupResult.IsCompleted)
                {
                    OnPopupClosed();
                }
            }

            Complete(ProcessedFriendIds.ToArray());
        }

        protected virtual Task OnZeroFriends()
        {
            if (ForTrigger)
            {
                return TaskUtils.CompletedTask;
            }
            return
                this.CreateAndShowPopup(_loadingOverlayFactory, () => _uiFactory.CreateAndInitialize<AddFriendsPopup>());
        }

        protected virtual Task OnNoFriendsToSent()
        {
            if (ForTrigger)
            {
                return TaskUtils.CompletedTask;
            }
            return OnAreadySentToAllFriends();
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            Popup.Dispose();
        }

        protected async void OnProcessClicked()
        {
            // The selection is copied before any await, so later checkbox changes cannot alter the
            // batch that is sent or recorded.
            var selectedFriends = Popup.SelectedFriends.ToArray();

            int processedCount;
            using (
                var lockedContext = await ViewContext.Lock())
            using (_loadingOverlayFactory.Show(lockedContext))
            {
                // Any handled failure produces 0: a user-cancelled social-network call, an API
                // error (after its popup is triggered), or a recoverable exception (after the
                // generic error popup).
                processedCount = await Exec.AsyncBlock(
                    async () => await ProcessImpl(selectedFriends)
                    )
                    .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext, 0, StopToken))
                    .With(
                        func =>
                            _executionStrategies.IgnoreException<SF.Common.SocialNetwork.SocialNetworkException, int>(func,
                                0, ex => ex.ErrorType == SocialErrorType.UserCanceled))
                    .With(
                        func =>
                            _executionStrategies.IgnoreException<ApiResponseException, int>(func, 0,
                                ex =>
                                {
                                    // Returning true marks every ApiResponseException as handled,
                                    // so it yields 0 instead of propagating.
                                    ShowProcessApiErrorPopup(lockedContext, ex);
                                    return true;
                                }))
                    .With(func => _executionStrategies.ExecuteOnRecoverableException(func, () => ShowProcessErrorPopup(lockedContext), 0))
                    .Build();
            }

            if (processedCount > 0) // 0 if request was not performed (exception was thrown)
            {
                foreach (var friend in selectedFriends)
                {
                    // Processed friends are unchecked so a later click does not resend to them.
                    friend.IsChecked = false;
                    ProcessedFriendIds.Add(friend.Id);
                }

                Popup.UpdateProgress(ProcessedFriendIds);

                // With 5 applicable friends, sending 3 and then 2 brings the set to 5. The
                // all-sent popup then shows and the controller completes.
                if (ProcessedFriendIds.Count == _applicableFriendsCount)
                {
                    await OnAreadySentToAllFriends();

                    Complete(ProcessedFriendIds.ToArray());
                }
            }
        }

        protected abstract Task ShowProcessApiErrorPopup(IViewContext lockContext, ApiResponseException exception);
        protected abstract Task ShowProcessErrorPopup(IViewContext lockedContext);

        protected virtual void BeforePopupOpened()
        {
        }

        protected virtual void OnPopupClosed()
        {
        }

        /// <summary>
        /// Item1 is the list to offer and Item2 is the total friend count, which decides between
        /// the zero-friends and all-sent paths.
        /// </summary>
        protected abstract Task<Tuple<FriendsPickerListModel[], int>> LoadFriends();
        /// <summary>
        /// The returned count must be positive for the selection to be recorded as processed.
        /// </summary>
        protected abstract Task<int> ProcessImpl(FriendsPickerListModel[] friends);
        protected abstract Task OnAreadySentToAllFriends();
    }
}
