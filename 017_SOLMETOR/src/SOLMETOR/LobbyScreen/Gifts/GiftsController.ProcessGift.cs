/*
 * Handles one action on a gift list item, chosen by a button role: playing a game to answer a
 * gift, sending a gift, collecting a gift, or showing a collect popup. ProcessGift awaits a view
 * context and holds its lock for the whole action. It then hands that context to the PlayGame,
 * SendGift or GetGift helper, so every popup those helpers raise uses the same locked context. The
 * item's state is updated and the callback is invoked only when the chosen action succeeds.
 * GetGift builds the collect request by layering error-handling strategies around a single API
 * call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Views;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.AssetsRef;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.ReelsMachine.SoundEngine.Model;

namespace SOLMETOR.LobbyScreen.Gifts
{
	public partial class GiftsController : ControllerWithResultBase<GiftsControllerResultBase>
	{
		public async void ProcessGift(
			GiftListItemModel gift,
			Action<GiftButtonRole> callback,
			GiftButtonRole processType)
		{
			// The lock is held across every await below, so the context stays locked until the
			// popups and requests of this action finish.
			var lockedContext = await ProvideViewContextAsync();
			using (lockedContext.Lock())
			{
				switch (processType)
				{
					case GiftButtonRole.Answer:

						var success = await PlayGame(lockedContext);

						// An Answer counts only when the game reports success and the source gift
						// is not already Collected; in any other case the item and the callback
						// are left untouched.
						if (success && gift.SourceObject.CollectState != FriendGiftCollectState.Collected)
						{
							gift.CollectedState = FriendGiftCollectState.Answered;

							callback(processType);
						}
						break;
					case GiftButtonRole.Send:
						var sendStatus = await SendGift(gift, lockedContext);

						if (sendStatus == FriendGiftSendState.Sent)
							callback(processType);

						// The send status is stored whatever it is, so a failed or Undefined
						// result is kept on the item even though the callback fires only for Sent.
						gift.SendStatus = sendStatus;

						break;
					case GiftButtonRole.GetGift:
						var response = await GetGift(lockedContext, gift, callback, processType);

						// A null response means no coupon info came back, so no collect sound is
						// played.
						if (response == null)
							break;

						if (response.giftTypeId == DailyCouponTypeInfo.ChargePack.typeId || response.giftTypeId == DailyCouponTypeInfo.SlotCointType.typeId)
						{
							_soundController.PlaySound(GlobalSoundIdRef.CollectGift);
						}
						else if (response.giftTypeId == DailyCouponTypeInfo.FreeSpins.typeId)
						{
							_reelController.PlaySound(theSoundId: SheduledSoundIdRef.CollectFreespins);
						}

						break;
					case GiftButtonRole.ShowCollectPopup:
						// The popup is shown only for gifts that are already Collected or
						// NotAvailable, and afterwards the item is marked NotCollectable.
						if (gift.SourceObject.CollectState == FriendGiftCollectState.Collected || gift.SourceObject.CollectState == FriendGiftCollectState.NotAvailable)
						{
							await ShowCollectPopup(gift, lockedContext);
							gift.CollectedState = FriendGiftCollectState.NotCollectable;
							callback(processType);
						}
						break;
					default:
						throw new ArgumentOutOfRangeException("actionType", processType, null);
				}
			}
		}

		private async Task<bool> PlayGame(IViewContext lockedContext)
		{
			var screen = _screensManager.Show<LobbyFriendsScreenController, LobbyFriendsScreenView>(false);

			screen.ViewInstance.Command("toggle_page_button");

			// The false argument fills the same parameter that SendGift fills with Undefined and
			// GetGift fills with default.
			var result = await _executionStrategies.RetryIfNoInternetWithPopup(() => _doubleOrNothingProcedure.RunGame(), lockedContext, false, StopToken);

			return result;
		}

		private async Task<FriendGiftSendState> SendGift(GiftListItemModel gift, IViewContext lockedContext)
		{
			var ftid = gift.SourceObject.Friend.ToString();

			var result = await _executionStrategies.RetryIfNoInternetWithPopup(
				() => _freinds.SendCoupon(ftid),
				lockedContext,
				FriendGiftSendState.Undefined,
				StopToken);

			// This runs after the send completes, whatever status it returned.
			BRITEVEX.Arena.Common.Experience.SharingInvitationsTools.OpenLikeUsPopupIfNeed(_global, _subscriptions, _serverTime, _generalDataModelProvider, _serversConfigs);

			return result;
		}

		private async Task<CollectedCouponInfo> GetGift(
			IViewContext lockedContext,
			GiftListItemModel gift,
			Action<GiftButtonRole> callback,
			GiftButtonRole processType)
		{
			// This is the innermost call, and the strategies below are wrapped around it one by
			// one.
			Func<Task<CollectedCouponInfo>> collect = () => _api.Gifts.CollectCouponsAsync(gift.SourceObject.Friend.ToString());

			// Order matters: the first entry ends up closest to the API call and the last one ends
			// up outermost.
			var strategies = new List<Func<Func<Task<CollectedCouponInfo>>, Task<CollectedCouponInfo>>>
			{
				func => _executionStrategies.RetryIfNoInternetWithPopup(
					func,
					lockedContext,
					default(CollectedCouponInfo),
					StopToken),
				func => ((BasicExecutionStrategies)_executionStrategies).ExecuteOnException<ApiResponseException, CollectedCouponInfo>(
					func,
					async () =>
					{
						await ShowAlreadyCollectedPopup(lockedContext);
						gift.CollectedState = FriendGiftCollectState.Collected;
						_popup.SubstractGiftsNumber(1);
						callback(processType);
					},
					ex => ServerErrorRegistry.IsCouponAlreadyCollectedError(ex.ErrorCode),
					null),
				func => ((BasicExecutionStrategies)_executionStrategies).ExecuteOnException<ApiResponseException, CollectedCouponInfo>(
					func,
					() => ShowCollectLimitPopup(lockedContext),
					ex => ServerErrorRegistry.IsCouponCollectLimitExceeded(ex.ErrorCode),
					null),
				func => ((BasicExecutionStrategies)_executionStrategies).ExecuteOnException<ApiResponseException, CollectedCouponInfo>(
					func,
					() => ShowCouponExpired(lockedContext),
					ex => ServerErrorRegistry.IsCouponExpired(ex.ErrorCode),
					null),
				func => ((BasicExecutionStrategies)_executionStrategies).ExecuteOnException<ApiResponseException, CollectedCouponInfo>(
					func,
					() => ShowMaintanancePopup(lockedContext),
					ex => ServerErrorRegistry.IsCouponServerUnderMaintenance(ex.ErrorCode),
					null),
				func => ((BasicExecutionStrategies)_executionStrategies).ExecuteOnException<ApiResponseException, CollectedCouponInfo>(
					func,
					() => ShowGiftCouldNotBeCollectedPopup(lockedContext),
					ex => ServerErrorRegistry.IsGiftCouldNotBeCollectedError(ex.ErrorCode),
					null),
				func => _executionStrategies.RetryWithPopupOn<CollectedCouponInfo, ApiResponseException>(
					func,
					lockedContext,
					GenericErrorPopup,
					null,
					StopToken,
					ex => ex.ErrorCode == -11),
				func => _executionStrategies.ShowErrorPopupOnRecoverableException<CollectedCouponInfo>(
					func,
					lockedContext,
					null,
					new PopupTextDescriptor("Oops!", "We are unable to collect the gift.\r\nPlease try again later.", "OK"),
					default(CancellationToken))
			};

			foreach (var strategy in strategies)
			{
				// Copying collect into inner is required, because a lambda that read collect
				// directly would call itself once collect is reassigned. With entries A, B, C the
				// loop yields () => C(() => B(() => A(api))).
				var inner = collect;
				var wrap = strategy;
				collect = () => wrap(inner);
			}

			// The outermost wrapper, the generic "Oops!" popup, runs first, and the no-internet
			// retry runs nearest the request.
			var response = await collect();

			BRITEVEX.Arena.Common.Experience.SharingInvitationsTools.OpenLikeUsPopupIfNeed(_global, _subscriptions, _serverTime, _generalDataModelProvider, _serversConfigs);

			return response;
		}
	}
}
