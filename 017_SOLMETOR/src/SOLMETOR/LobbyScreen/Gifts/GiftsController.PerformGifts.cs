/*
 * Handles the player's actions on gift items in the lobby gift list: collecting or rejecting a
 * system gift, and collecting the lucy gift. Each action plays a click sound, locks the view
 * context and shows an overlay while the server call runs. The call is wrapped in execution
 * strategies that retry with a popup when there is no internet and show an error popup on
 * recoverable exceptions. On success it updates the session balance and the item's state, lowers
 * the popup's gift counter and invokes the caller's callback. After a lucy gift, a
 * friend-permission controller may be opened.
 */
using SOLMETOR.Areas.Generic;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using Evtero.Ext;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.LikeUs;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.Utils;

namespace SOLMETOR.LobbyScreen.Gifts
{
    public partial class GiftsController : ControllerWithResultBase<BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts.GiftsControllerResultBase>
    {
        /// <summary>
        /// Branches on role: Collect calls the collect API directly, while Reject first asks for
        /// confirmation. Any other role does nothing inside the lock, and the callback runs only
        /// after a successful server result.
        /// </summary>
        public async void PerformSystemGift(SystemGiftItemModel model, GiftButtonRole role, System.Action callback)
        {
            this.PlayBtnClickSound();
            // The token is a fresh default token that is never cancelled, so the lock wait cannot
            // be aborted through it. Because the overlay's using is nested inside the lock's, the
            // overlay is disposed before the lock is released.
            using (IViewContext lockedContext = await ViewContext.Lock(new System.Threading.CancellationToken()))
            using (_overlayFactory.Show(lockedContext))
            {
                CollectSystemGiftResponse response;
                if (role == GiftButtonRole.Collect)
                {
                    response = await (
                            global::Core.Utils.Exec.AsyncBlock(() => _bonusApi.CollectSystemGift(model.BonusId))
                            .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext))
                            .With(func => _executionStrategies.ExecuteOnRecoverableException(func, () => ShowErrorPopup(lockedContext)))
                            .Build()
                        );
                    // A null response skips every local update, so the item, balance and counter
                    // stay as they were.
                    if (response != null)
                    {
                        _session.Balance = response.balance;
                        model.CollectedState = FriendGiftCollectState.Collected;
                        _popup.SubstractGiftsNumber(1);
                        callback();
                        // Runs after the callback, so the list is refreshed before the like-us
                        // step is awaited.
                        await _likeUsService.GiftsCollectPage();
                    }

                }
                else if (role == GiftButtonRole.Reject)
                {
                    // Only a completed popup whose result is Yes goes on to the server call.
                    // Choosing No or otherwise not completing the popup leaves the gift untouched.
                    var buttonResult = await _showGenericPopupCommand.Execute(
                        ViewContext, StopToken,
                        "Reject gift", "Gift will be deleted",
                        new[]
                        {
                            new GenericButtonResult<YesNoPopupResult>("Yes", YesNoPopupResult.Yes),
                            new GenericButtonResult<YesNoPopupResult>("No", YesNoPopupResult.No), 
                        }, true, true);
                    if (buttonResult.IsCompleted && buttonResult.Result == YesNoPopupResult.Yes)
                    {
                        // RejectSystemGift yields no value, so the block returns true to mark
                        // success. A false result, such as when a strategy absorbs the failure,
                        // skips the state change.
                        var result = await (
                            global::Core.Utils.Exec.AsyncBlock(async () =>
                                {
                                    await _bonusApi.RejectSystemGift(model.BonusId);
                                    return true;
                                }
                            )
                            .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext, false))
                            .With(func => _executionStrategies.ExecuteOnRecoverableException(func, () => ShowErrorPopup(lockedContext), false))
                            .Build()
                        );

                        if (result)
                        {
                            model.CollectedState = FriendGiftCollectState.Rejected;
                            _popup.SubstractGiftsNumber(1);
                            callback();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the lucy gift through the same lock-and-overlay pattern, then checks whether to
        /// offer the friend-permission flow.
        /// </summary>
        public async void PerformLucyGift(LucyGiftModel lucyGift, System.Action callback)
        {
            this.PlayBtnClickSound();

            using (IViewContext lockedContext = await ViewContext.Lock(new System.Threading.CancellationToken()))
            using (_overlayFactory.Show(lockedContext))
            {
                {
                    // An ApiResponseException with this error code is handled as an
                    // already-collected gift. The handler shows a popup, marks the gift collected
                    // and runs the callback. Other error codes fall through to the
                    // recoverable-exception handler.
                    const int lucyOnRestApiCode = 301;
                    var response = await (
                        global::Core.Utils.Exec.AsyncBlock(() => GetCollectLucyGift())
                        .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, lockedContext))
                            .With(func => _executionStrategies.ExecuteOnException<BRITEVEX.Shared.API.Infra.ApiResponseException, LucyGiftCollectResponse>(func,
                            async () =>
                            {
                                await ShowAlreadyCollectedPopup(lockedContext);
                                lucyGift.IsCollected = true;
                                callback();
                            },
                            ex => (ex.ErrorCode == lucyOnRestApiCode)))
                        .With(func => _executionStrategies.ExecuteOnRecoverableException(func, () => ShowErrorPopup(lockedContext)))
                        .Build()
                        );

                    // Only a real response records the collection: it stores the timestamp, clears
                    // the ready flag, sets the balance and counts the collected bonus.
                    if (response != null)
                    {
                        lucyGift.IsCollected = true;
                        _gamerSettings.IsGiftCollected.Value = true;
                        SaveTutorialFlag(1);

                        _session.UserInfo.lucy_last_ts = System.DateTime.Now.ToUnixTime();
                        _session.UserInfo.lucy_ready = false;
                        _session.Balance = response.balance;
                        callback();
                        _popup.SubstractGiftsNumber(1);
                        _gamerSettings.CollectedLucyBonuses.Value +=1;
                        await _likeUsService.GiftsCollectPage();
                    }
                }
            }
            // Runs after the lock and overlay are released, whether or not the collection
            // succeeded.
            var shouldShow = await _emailService.ShouldShowAterDailyBonus();
            if (shouldShow)
            {
                // Opens the permission controller with the SLOT_GIFT reason and awaits its
                // completion.
                await ControllerExtensions.CreateAndAddController<AquirePermissionController, AquireFrindPermissionResult>(
                    this, _controllerContext, _overlayFactory, c => c.ExecuteAsync(ConnectFriendReason.SLOT_GIFT));
            }
        }
    }
}
