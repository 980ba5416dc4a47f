/*
 * Runs the gifts popup's show path and its button handlers. When the player is logged in through
 * Facebook with friends permission, OnShow locks the view context and shows an overlay. It then
 * re-reads the collect counters from the gift API, retrying with a popup when there is no
 * internet, awaits SetFriends, loads the GetLucyGift result and reopens the popup on its send tab.
 * Collecting follows the same lock-and-overlay pattern and changes local state only after a
 * non-null server answer. The login handlers open a social-network login controller and report its
 * outcome.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Core;
using Core.Utils;
using SF.Common.UI;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.LikeUs;
using BRITEVEX.Shared.Navigation.Events;

namespace SOLMETOR.LobbyScreen.Gifts
{
	public partial class GiftsController : ControllerWithResultBase<GiftsControllerResultBase>
	{
		private async Task ShowAllGiftsSentPopup(IViewContext lockedContext)
		{
			await _showGenericPopupCommand.Execute(lockedContext, StopToken, "Awesome!",
					"Your sent gifts to all of your friends!\r\nYou can send more gifts tomorrow",
					new[] { "OK" },
					returnBack: true);
		}

		
		public async void OnLoginButtonClicked()
		{
			var r = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerContext, _overlayFactory, controller =>
			{
				// No Guest login, hence no deferring here
				controller.NeedDefer = false;
			});
			// Only a completed login that returned a user is tracked and bubbled as a LoginEvent;
			// a cancelled or empty login does nothing.
			if (r.IsCompleted && r.Result != null)
			{
				_analytics.TrackUI("/fconnect/from-gifts/");
				DispatchBubblingEvent(new LoginEvent(r.Result));
			}
		}

		/// <summary>
		/// Signs the player in through the social network; cancelled when the sign-in controller was
		/// stopped, Valid when it answered a user.
		/// </summary>
		private async Task<ValueResult<ValueResponse>> ConnectToFacebook()
		{
			var r = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerContext, _overlayFactory, ConfigureLoginController);
			// Example: a stopped controller gives IsCanceled true with Invalid, and a completed
			// login with a null user gives IsCanceled false with Invalid.
			return new ValueResult<ValueResponse>
			{
				IsCanceled = !r.IsCompleted,
				Value = r.IsCompleted && r.Result != null ? ValueResponse.Valid : ValueResponse.Invalid
			};
		}

		/// <summary>
		/// Reads today's collect limit and count again, so the popup's counter texts start from the
		/// server's numbers.
		/// </summary>
		private async Task<bool> ResetPreviewTexts()
		{
			var gifts = await _giftApi.GetGifts();
			// Both server values are cast to int before being passed to the popup.
			_popup.SetGiftsMaxCount((int)gifts.CollectData.CollectLimit, (int)gifts.CollectData.TodayCollected);
			return true;
		}

		protected override async void OnShow()
		{
			// The permission check is skipped when the login mode is not Facebook, and either
			// failing check ends OnShow before any analytics, lock or overlay.
			if (_session.LoginMode != Communicator.Core.LoginMode.Facebook || !await _socialNetwork.HasPermission(SocialNetworkPermission.Friends))
			{
				return;
			}
			_analytics.TrackUI("/GCP/FB-20-Popup/next-button/");
			// The overlay and the lock are disposed when this block exits, including on the early
			// returns below.
			using (var lockedContext = await ViewContext.Lock())
			using (_overlayFactory.Show(lockedContext))
			{
				var result = await Exec.AsyncBlock(ResetPreviewTexts)
					.With(refreshFunc => _executionStrategies.RetryIfNoInternetWithPopup(refreshFunc, lockedContext,
						false, StopToken)).Build();

				// ResetPreviewTexts itself only returns true, so a false result here ends the show
				// without loading friends.
				if (!result)
				{
					return;
				}

				var t = await SetFriends();
				// A false Item1 stops the show, and Item2, when not null, is a task that must
				// finish before the gift is loaded.
				if (!t.Item1)
				{
					return;
				}
				if (t.Item2 != null)
					await t.Item2;
				var lucy = GetLucyGift();
				await LoadAsync(lucy);
				
				_popup.Reload();
				_popup.OpenSendTab();
			}
		}

		#region LoadListAsync

		private async Task ShowNoMoreGiftsPopupIfNeed()
		{
			// Example: five friends marked IsAlreadySent against an Item2 of five shows the popup,
			// while a null _allFriends skips it.
			if (_allFriends != null && _allFriends.Item1.Count(item => item.IsAlreadySent) >= _allFriends.Item2)
			{
				var nr = _genericPopupControllerUIFactory.CreateGenericPopup("Awesome!", "OK", "YOU SENT GIFTS TO ALL OF YOUR FRIENDS!",
					"YOU CAN SEND MORE GIFTS TOMORROW");
				await ViewContext.Show(nr, StopToken);
			}
		}


		#endregion

		private async void OnReceiveGiftButtonClicked(GiftButtonRole role, RewarForUpdateItemModel model, Action callback)
		{
			PlayBtnClickSound();
			if (role == GiftButtonRole.Collect)
			{
				IViewContext lockedContext;
				using (lockedContext = await ViewContext.Lock())
				using (_overlayFactory.Show(lockedContext))
				{
					var result =
						await Exec.AsyncBlock(Collect)
							.With(
								_executionStrategies.RetryIfNoInternetWithPopup<RewardGiftCollectResponse>(lockedContext))
							.With(func => _executionStrategies.ExecuteOnRecoverableException(func, () => ShowErrorPopup(lockedContext)))
							.Build();
					// A null result leaves the model, session, balance and counters unchanged.
					if (result != null)
					{
						model.Status = RewardForUpdateStatus.Gift_Sent;
						model.CollectedState = FriendGiftCollectState.Rewarded;
						_session.UserInfo.reward_for_update_status = "";

						_session.Balance = result.balance;
						// The popup counter drops by one per collect, and the callback runs only
						// after the model and balance have been updated.
						_popup.SubstractGiftsNumber(1);
						callback();
						await _likeUsService.GiftsCollectPage();
					}
				}
			}
			else if (role == GiftButtonRole.Update)
			{
				// The update role only opens the marketplace update page, and any other role does
				// nothing.
				_applicationMarketplace.OpenUpdatePage();
			}
		}
	}
}
