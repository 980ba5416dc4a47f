/*
 * Handles a player's choice on one received gift. The view context stays locked and an overlay
 * stays shown for the whole call. It records the button in analytics, then does one of two things:
 * it deletes the gift after a yes/no confirmation, or it sends a gift back and/or collects it.
 * Each server call runs through an Exec.AsyncBlock chain that logs the request and shows an error
 * popup on recoverable failures. A successful collect updates the balance, the popup's counters
 * and the daily limits read from the user's daily stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;

using Core;
using Core.Utils;
using Evtero.Ext;

using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common.Views;
using SF.Common.Controllers.Infra;
using UI.Common;
using BRITEVEX.Shared.LikeUs;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.Analytics;

namespace SOLMETOR.LobbyScreen.Gifts
{
	/// <summary>
	/// Used to drive interactions between the model and the view
	/// </summary>
	public partial class GiftsController : ControllerWithResultBase<GiftsControllerResultBase>
	{
		/// <summary>
		/// Because the method is async void, callers cannot await it and learn the outcome only
		/// through the callback. The callback runs once per successful step, so a role carrying
		/// both the Gift and Collect bits can invoke it twice.
		/// </summary>
		public async void CollectGift(GiftListItemModel gift, Action<GiftButtonRole> callback,
			GiftButtonRole processType)
		{
			PlayBtnClickSound();

			// Both usings dispose on every exit path, including the early returns, so the lock and
			// overlay never outlive the method.
			using (var lockedContext = await ViewContext.Lock())
			using (_overlayFactory.Show(lockedContext))
			{
				switch (processType)
				{
					case GiftButtonRole.Collect:
						_analytics.TrackUI("/free-gifts/collect-gift/collect-only-button/");
						break;
					case GiftButtonRole.GiftAndCollect:
						_analytics.TrackUI("/free-gifts/collect-gift/collect-and-gift-back-button/");
						break;
					case GiftButtonRole.Gift:
						_analytics.TrackUI("/free-gifts/collect-gift/gift-back-button/");
						break;
				}

				// Reject is tested before the other bits and always returns, so a role that
				// combines Reject with Gift or Collect never sends or collects.
				if ((processType & GiftButtonRole.Reject) == GiftButtonRole.Reject)
				{
					var confirmation =
						await _showGenericPopupCommand.Execute(ViewContext, StopToken, "Reject gift",
							"Gift will be deleted", new[]
							{
								new GenericButtonResult<YesNoPopupResult>("Yes", YesNoPopupResult.Yes),
								new GenericButtonResult<YesNoPopupResult>("No", YesNoPopupResult.No)
							}, true, true);

					// Only an explicit Yes proceeds; a popup that did not complete, or a No,
					// leaves the gift unchanged.
					if (confirmation.IsCompleted && confirmation.Result == YesNoPopupResult.Yes)
					{
						var successfully = await Exec.AsyncBlock(() => _socialNetwork.DeleteFriendGiftDelegate(gift.RawCoupon.couponId.ToString()))
							.With(result =>
							{
								Analytics.SrvReqResReq("/free-gifts-delete");
								return result;
							})
							.With(WrapInGUIExceptionHandler)
							.Build();
						if (successfully)
						{
							gift.CollectedState = FriendGiftCollectState.Rejected;
							_popup.SubstractGiftsNumber(1);
							callback(processType);
						}
					}

					return;
				}

				if ((processType & GiftButtonRole.Gift) == GiftButtonRole.Gift)
				{
					var res = await Exec.AsyncBlock(() => _socialNetwork.SendGiftDelegate(gift.SenderId, gift.RawCoupon.couponId.ToString()))
							.With(result =>
							{
								Analytics.SrvReqResReq("/free-gifts-return");
								return result;
							})
							.With(WrapInGUIExceptionHandler)
							.Build();

					// Only Failed stops here, and it returns from the whole method, so a failed
					// send also skips the collect step. Every other state counts as sent.
					if (res == FriendGiftSendState.Failed)
						return;

					SetGiftSent(gift);
					callback(processType);
					_popup.LogSendGiftActivity(1);
				}

				if ((processType & GiftButtonRole.Collect) == GiftButtonRole.Collect)
				{
					CollectedCouponInfo response = null;
					response = await Exec.AsyncBlock(() => _socialNetwork.CollectGiftDelegate(gift.RawCoupon.couponId))
						.With(result =>
						{
							Analytics.SrvReqResReq("/free-gifts-collect");
							return result;
						})
						.With(result => result)
						.With(WrapInGUIExceptionHandler)
						.With(result =>
						{
							// A response carrying an error is returned as null after the error
							// popup, so the collect bookkeeping below is skipped.
							if (result == null || result.error == null)
								return result;

							GenericPopupWithCustomView.Open(
									new GenericPopupParams(LocaProvider.Instance.LocalizationMessagesObj.GIFT_COLLECT_EXCEPTIONS_Header,
										LocaProvider.Instance.LocalizationMessagesObj.GetLocaValueByID(result.error.code)),
									Stack,
									GenericPopupType.Ok)
								.Do();

							return null;
						})
						.Build();
					
					// A null response means the collect failed, the error handler yielded the
					// default, or the server error popup was shown.
					if (response != null)
					{
						await _likeUsService.GiftsCollectPage();

						_collectedGifts.Add(gift.RawCoupon);
						switch (gift.CouponType)
						{
							// Only coin coupons change the session balance, by the response
							// quantity; other coupon types are only marked collected.
							case CouponType.Coins:
								_session.Balance += response.quantity;
								break;
						}
						gift.CollectedState = FriendGiftCollectState.Collected;
						_popup.SubstractGiftsNumber(1);

						callback(processType);
						_popup.LogCollectGiftActivity();

						var stat = await GetUserDailyStats(response.groupId);
						if (stat != null)
						{
							var dailyGroupInfo = stat[0];
							var typeInfo = dailyGroupInfo?.types?.FirstOrDefault(x => x.id == gift.CouponType);
							// The counters are updated only when both the group entry and a type
							// entry matching this coupon exist.
							if (dailyGroupInfo != null && typeInfo != null)
							{
								_popup.SetGiftsMaxCount(dailyGroupInfo.collectLimit, typeInfo.collected);
							}
							
							// This is overwritten with null when no type entry matches. In that
							// case the lifted comparison below, null >= _sendLimit, is false and
							// sending is not blocked.
							_todayReceivers = typeInfo?.receivers;
						}

						if (_todayReceivers?.Count >= _sendLimit)
							_popup.SetGiftsSendState(FriendGiftSendState.Blocked);
					}
				}
			}
		}

		private RenvatraAnalytics Analytics => _analytics;

		/// <summary>
		/// The controller's view context, where its generic popups are stacked.
		/// </summary>
		private PopupStack Stack => new PopupStack(ViewContext, _showGenericPopupCommand, StopToken);

		/// <summary>
		/// Shows the error popup when the call fails with a recoverable error and then yields the
		/// default value.
		/// </summary>
		private Task<T> WrapInGUIExceptionHandler<T>(Func<Task<T>> func)
		{
			return _executionStrategies.ExecuteOnRecoverableException(func, () => ShowErrorPopup(ViewContext));
		}
	}
}
