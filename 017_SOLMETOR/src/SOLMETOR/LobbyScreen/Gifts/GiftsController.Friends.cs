/*
 * Builds the friend lists for the gift popup. It loads friends who don't use the app and the
 * in-game friends plus the player, ranks the in-game ones by highscore level, marks who already
 * got a gift today, then merges both lists and hands them to the popup. Social-network and
 * highscore calls go through execution strategies that retry on lost internet or turn an
 * AppException into an empty list. Teardown unhooks the popup's events, and thin wrappers cover
 * permission requests, gift collection and recoverable send errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Core.Utils;
using SF.Common.SocialNetwork;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Login;
using SF.Common.Controllers.Infra;
using UI.Common;

// ReSharper disable RedundantVoidReturn

namespace SOLMETOR.LobbyScreen.Gifts
{
	// ReSharper disable InconsistentNaming

	public partial class GiftsController : ControllerWithResultBase<GiftsControllerResultBase>
	{
		/// <summary>
		/// Item1 is false only when the controller has already been completed with an error result.
		/// Item2 is the maintenance popup's task, or null.
		/// </summary>
		async Task<Tuple<bool, Task>> SetFriends()
		{
			// Declared outside the try so the maintenance branch can also disable in-game entries,
			// if they were built before the failure.
			Tuple<FriendsPickerListModel[], int> inGameFriends = null;

			try
			{
				_allFriends = await LoadAllFriends();
				// Friends the gifted-friends inspector already holds are shown as checked and
				// already sent.
				foreach (var friend in _allFriends.Item1)
					if (_giftedFriendsInspector.IsInspected(friend))
					{
						friend.IsChecked = true;
						friend.IsAlreadySent = true;
					}

				var socialFriends = await LoadInGameFriends(true);
				// An ordered list is built first without today's receivers. If LoadTodayReceivers
				// throws, the finally block still has a list to merge.
				inGameFriends = await OrderSocialFriends(socialFriends, true);
				try
				{
					inGameFriends = await LoadTodayReceivers(socialFriends);
				}
				finally
				{
					// Non-app friends are numbered on from the in-game count, and each gets level
					// 1. That count comes from LoadTodayReceivers, called without withMyself, so
					// it includes the player entry.
					var place = inGameFriends.Item2;
					foreach (var item in _allFriends.Item1)
					{
						item.Place = place++;
						item.Level = 1;
					}
					
					// In-game entries come first, followed by non-app entries that Union doesn't
					// treat as duplicates. The two counts are added.
					_allFriends = new Tuple<FriendsPickerListModel[], int>(inGameFriends.Item1.Union(_allFriends.Item1).ToArray(), inGameFriends.Item2 + _allFriends.Item2);
					_popup.SetFriends(_allFriends, inGameFriends);
				}
				return new Tuple<bool, Task>(true, null);
			}

			catch (NoResponseException)
			{
				// A missing response counts as success with no follow-up task.
				return new Tuple<bool, Task>(true, null);
			}
			catch (ApiResponseException e)
			{
				// Error code 1200 leads to the maintenance path. Every loaded entry is disabled
				// and the maintenance popup's task is returned.
				if (e.ErrorCode == 1200)
				{
					foreach (var friend in _allFriends.Item1)
						friend.IsDisabled = true;

					if (inGameFriends != null)
						foreach (var friend in inGameFriends.Item1)
							friend.IsDisabled = true;

					return new Tuple<bool, Task>(true, _popup.ShowUnderMaintanceGift());
				}
				// Any other API error or exception completes the controller with an error result.
				Complete(new GiftsControllerErrorResult());
				return new Tuple<bool, Task>(false, null);
			}
			catch
			{
				Complete(new GiftsControllerErrorResult());
				return new Tuple<bool, Task>(false, null);
			}
		}

		async Task<Tuple<FriendsPickerListModel[], int>> LoadAllFriends()
		{
			// A null friend list becomes a no-internet exception, which the callers' handlers
			// receive.
			var friends = await FriendsByKind(SocialNetworkFriend.Kind.All);
			if (friends == null)
				throw new Facebook.Common.Exceptions.FacebookNoInternetException("Friends request failed");
			// Only non-app users are kept, sorted by first name and pre-checked. The count is the
			// full friend total, app users included. A friend's own picture URL wins over the
			// avatar delegate.
			return new Tuple<FriendsPickerListModel[], int>(
				friends.Where(f => !f.IsAppUser)
					.OrderBy(f => f.FirstName)
					.Select(f => new FriendsPickerListModel(
						(id, width, height) => f.PictureUrl ?? _socialNetwork.GetUserAvatarUriDelegate(id, width, height))
					{
						Id = f.Id,
						FirstName = f.FirstName,
						LastName = f.LastName,
						IsChecked = true
					})
					.ToArray(),
				friends.Count);
		}

		ConfiguredTaskAwaitable<IReadOnlyList<SocialNetworkFriend>> FriendsByKind(SocialNetworkFriend.Kind kind)
		{
			// Lost internet is retried through a popup, and an AppException gives an empty list
			// instead of failing.
			return Exec.AsyncBlock(() =>
				_socialNetwork.GetFriends(kind))
				.With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, null, StopToken))
				.With(func => _executionStrategies.IgnoreException<AppException, IReadOnlyList<SocialNetworkFriend>>(func, new List<SocialNetworkFriend>()))
				.Build()
				.ConfigureAwait(false);
		}

		async Task<IReadOnlyList<string>> GetTodayReceivers()
		{
			try
			{
				return await _giftApi.GetTodayReceivers();
			}
			catch (BadResponseException)
			{
				// A bad response means nobody is marked as already sent today.
				return new string[0];
			}
		}

		ConfiguredTaskAwaitable<IReadOnlyList<UserHighscore>> GetHighscores(IReadOnlyList<SocialNetworkFriend> friends)
		{
			// An AppException gives an empty list, so every friend falls back to level 1.
			return Exec.AsyncBlock(() => 
					_lobbyApi.GetHighscores(friends.Select(f => f.Id)))
				.With(func => _executionStrategies.IgnoreException<AppException, IReadOnlyList<UserHighscore>>(func, new List<UserHighscore>()))
				.Build()
				.ConfigureAwait(false);
		}

		async Task<Tuple<FriendsPickerListModel[], int>> LoadTodayReceivers(IReadOnlyList<SocialNetworkFriend> friends, bool withMyself = false)
		{
			var todayRecievers = await GetTodayReceivers();
			var scoreList = (await GetHighscores(friends)).ToList();

			// Each friend's level comes from the highscore with a matching sn_id, or 1 if none
			// exists.
			var friendToLevel = friends
				.ToDictionary(
					f => f,
					f =>
					{
						var highscore = scoreList.FirstOrDefault(s => s.sn_id == f.Id);
						return highscore != null ? highscore.level : 1;
					});

			// OrderByDescending is stable, so friends with equal levels keep their input order.
			// For example, levels 5, 1, 5 give the order first, third, second.
			var orderedFriend = friends.OrderByDescending(f => friendToLevel[f]).ToArray();

			// Place is the rank after sorting. IsAlreadySent is true when the friend's id is among
			// today's receivers.
			var friendList = orderedFriend.Select((f, i) => new FriendsPickerListModel(_socialNetwork.GetUserAvatarUriDelegate)
			{
				Place = i,
				Level = friendToLevel[f],
				Id = f.Id,
				FirstName = f.FirstName,
				LastName = f.LastName,
				MySelf = f.MySelf,
				IsAlreadySent = todayRecievers.Contains(f.Id)
			}).ToArray();

			// With withMyself set, the appended player entry is left out of the count.
			var roleLimit = friends.Count - (withMyself ? 1 : 0);

			return new Tuple<FriendsPickerListModel[], int>(friendList, roleLimit);
		}

		async Task<IReadOnlyList<SocialNetworkFriend>> LoadInGameFriends(bool withMyself = false)
		{
			var friends = await FriendsByKind(SocialNetworkFriend.Kind.InGame);
			if (friends == null)
				throw new Facebook.Common.Exceptions.FacebookNoInternetException("Friends request failed");
			if (withMyself)
			{
				// The player is appended last as an app user with MySelf set. First and last names
				// come from the social profile, and FullName from the game session.
				var myself = new SocialNetworkFriend
				{
					FirstName = _gameSession.SocialNetworkProfile.FirstName,
					LastName = _gameSession.SocialNetworkProfile.LastName, 
					FullName = string.Format("{0} {1}", _gameSession.FirstName, _gameSession.LastName),
					Id = _gameSession.SocialNetworkProfile.Id,
					IsAppUser = true,
					MySelf = true,
					PictureUrl = null
				};
				var friendList = friends.ToList();
				friendList.Add(myself);
				friends = new ReadOnlyCollection<SocialNetworkFriend>(friendList);
			}
			return friends;
		}

		/// <summary>
		/// Uses the same level ranking as LoadTodayReceivers but without the today's-receivers
		/// lookup, so it needs one fewer request.
		/// </summary>
		async Task<Tuple<FriendsPickerListModel[], int>> OrderSocialFriends(IReadOnlyList<SocialNetworkFriend> friends, bool withMyself = false)
		{
			var scoreList = (await GetHighscores(friends)).ToList();

			var friendToLevel = friends
				.ToDictionary(
					f => f,
					f =>
					{
						var highscore = scoreList.FirstOrDefault(s => s.sn_id == f.Id);
						return highscore != null ? highscore.level : 1;
					});

			var orderedFriend = friends.OrderByDescending(f => friendToLevel[f]).ToArray();

			var friendList = orderedFriend.Select((f, i) => new FriendsPickerListModel(_socialNetwork.GetUserAvatarUriDelegate)
			{
				Place = i,
				Level = friendToLevel[f],
				Id = f.Id,
				FirstName = f.FirstName,
				LastName = f.LastName,
				MySelf = f.MySelf
			}).ToArray();

			var roleLimit = friends.Count - (withMyself ? 1 : 0);

			return new Tuple<FriendsPickerListModel[], int>(friendList, roleLimit);
		}

		LucyGiftModel GetLucyGift()
		{
			// Null means no bonus is ready. IsSpecial is set only in offline login mode.
			if (_session.UserInfo.IsLucyGiftReady)
			{
				return new LucyGiftModel
				{
					IsSpecial = _session.LoginMode == LoginMode.Offline,
					AmountInCoins = _session.UserInfo.lucy_gift_amount
				};
			}

			return null;
		}

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
			// Every popup handler is unsubscribed before the popup and the inspector are disposed.
			_popup.InviteFriendsClicked -= OnInviteFriendsClicked;
			_popup.CollectGift -= OnCollectGift;
			_popup.SendGift -= OnSendGift;
			_popup.SendSelectedGifts -= OnSendSelectedGifts;
			_popup.LucyGiftProcess -= OnLucyGiftProcess;
			_popup.RewardGiftProcess -= OnRewardGiftProcess;
			_popup.SystemGiftProcess -= OnSystemGiftProcess;
			_popup.ConnectToFacebookClicked -= OnConnectToFacebookClicked;
			_popup.ProvidePermissionsClicked -= OnProvidePermissionsClicked;
			_popup.Dispose();
			_giftedFriendsInspector.Dispose();
		}

		Task<bool> AcquirePermissions()
		{
			// Asks for the friends permission, giving "send gift" as the reason.
			return _socialNetwork.AcquirePermission("send gift", SocialNetworkPermission.Friends);
		}

		Task<bool> RetryIfNoInternet(Func<Task<bool>> func)
		{
			return _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, false, StopToken);
		}

		void ConfigureLoginController(SocialNetworkLoginController c)
		{
			c.StandaloneAccountInfo = new AccountInfo(
				_gameSession.Session,
				_gameSession.UserInfo);

			// Tags logins started from here with the source "gifts".
			c.Source = "gifts";
		}

		async Task<BRITEVEX.Shared.API.RewardGiftCollectResponse> CollectSystemGift()
		{
			return await _giftApi.CollectRewardGift();
		}

		async Task<LucyGiftCollectResponse> CollectLucyGift()
		{
			return await _giftApi.CollectLucyGift();
		}

		/// <summary>
		/// The reward-for-update gift's collect, under the name its button's handler calls.
		/// </summary>
		Task<BRITEVEX.Shared.API.RewardGiftCollectResponse> Collect()
		{
			return CollectSystemGift();
		}

		/// <summary>
		/// The free bonus's collect, under the name its handler calls.
		/// </summary>
		Task<LucyGiftCollectResponse> GetCollectLucyGift()
		{
			return CollectLucyGift();
		}

		Task<bool> IgnoreNetworkError(Func<Task<bool>> func)
		{
			// A recoverable exception gives false instead of propagating.
			return _executionStrategies.ReturnOnRecoverableException(func, false);
		}

		private Task<FriendGiftSendState> IgnoreNetworkError(Func<Task<FriendGiftSendState>> func)
		{
			// A recoverable exception turns a send into the Failed state.
			return _executionStrategies.ReturnOnRecoverableException(func, FriendGiftSendState.Failed);
		}
	}
}
