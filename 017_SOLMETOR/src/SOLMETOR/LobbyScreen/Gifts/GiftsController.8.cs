using System;
using System.Threading.Tasks;
using System.Linq;
using Core;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using SF.Common.Controllers.Infra;
using SOLMETOR;
using UI.Common;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.API.Model.Gifts;
using System.Reactive;
using SOLMETOR.Areas.EarthQuake;
using Communicator.Core;
using SF.Common.SocialNetwork;

namespace SOLMETOR.LobbyScreen.Gifts
{
    public partial class GiftsController : ControllerWithResultBase<GiftsControllerResultBase>
	{
		/// <summary>
		/// Order matters: the loading overlay is disposed in the finally block before the gifts
		/// popup is shown, so an early return or exception still removes it.
		/// </summary>
		async void ControllerStarted ()
		{
			var disposable = _overlayFactory.Show(ViewContext);				
			try {					
				PlayBtnClickSound();
				var lucyGift = GetLucyGift ();
				_popup.LoginMode = _session.LoginMode;
				var popup = _popup;
				// The friends permission is only queried for VK logins; every other login mode
				// gets false without a network call.
				popup.HasFriendsPermission = _session.LoginMode == LoginMode.VK ? await _socialNetwork.HasPermission (SocialNetworkPermission.Friends) : false;
				popup = null;

				if (_session.LoginMode == LoginMode.VK) {
					var friendsTupple = new Tuple<bool, Task> (false, null);
					if (_popup.HasFriendsPermission) {
						friendsTupple = await SetFriends ();
						// A false first item from SetFriends stops the controller here, so
						// Complete is never called on this path.
						if (!friendsTupple.Item1)
							return;
					}

					// Both a true flag and a task are needed; otherwise the simpler LoadAsync path
					// runs instead.
					if (friendsTupple.Item1 && friendsTupple.Item2 != null) {
						await friendsTupple.Item2;

						var vkGifts = await LoadSystemGifts ();
						popup = _popup;
						popup.SetGiftsMaxCount (await GetGiftCountFromTrs (), 0);
						popup = null;

						if (vkGifts.Length != 0 || lucyGift != null) {
							await _popup.ShowMaintanceGift (vkGifts, lucyGift);
						}
					} else {
						await LoadAsync (lucyGift);
					}

				} else {
					var gifts = await LoadSystemGifts ();
					popup = _popup;
					popup.SetGiftsMaxCount (await GetGiftCountFromTrs (), 0);
					popup = null;

					await _popup.ShowStandaloneGift (gifts, lucyGift);
				}

				// The intro popup runs only until IsGiftCollected becomes true.
				if (_gamerSettings.IsGiftCollected.Value == false) {
					_showGiftIntroPopupCommand.CollectAction += delegate {
					};
					await _showGiftIntroPopupCommand.Execute (ViewContext, StopToken);
				}
			} 
            finally {
				disposable.Dispose ();
			}

			_popup.WithEarthQuake (_gameSession, _navigator, _navigationStack);

			await this.ShowPopupWithCloseSound(_popup, _eventAggregator, ViewContext);

			Complete (new GiftsControllerResult (_collectedGifts.ToArray ()));
		}

		private async Task<Tuple<bool, Task>> SetFriends ()
		{
			var popup = _popup;
			// Scores of up to 50 neighbours supply the levels used to rank friends.
			var scoreList = await _scoreRepository.GetNeighbours (50);

			if (scoreList.Any ()) {
				var friendLevelTask = _socialNetwork.GetFriendsByIds (
					                      scoreList.Select (s => s.sn_id).ToArray (), SocialNetworkFriendsGetMode.NeedFirstAndLastNames);

				var friendsTask = _socialNetwork.GetAllFriendsAsync ();

				var todayRecievers = _giftManager.BoughtTodayReceiverIds.ToReadOnlyList ();

				var friendToLevel = (await friendLevelTask)
					.ToDictionary (f => f, f => {
						var score = scoreList.FirstOrDefault (s => s.sn_id == f.Id);

						if (score != null)
							return score.level;

						// A friend with no matching score entry is given level 1.
						return 1L;
					});

				var profile = await _profileRepository.GetProfile ();

				// Only friends with a level entry are kept, highest level first, so Place 0 is the
				// top-ranked friend.
				var f1 = (await friendsTask)
					.Where (friendToLevel.ContainsKey)
					.OrderByDescending (f => friendToLevel [f])
					.ToList ();
                
				// The player is appended last and needs its own level entry, because the model
				// indexer below throws on a missing key.
				f1.Add (new SocialNetworkFriend (profile.ExtSocNetId, SocialNetworkIds.Game) {
					FirstName = profile.FirstName,
					LastName = profile.LastName,
					MySelf = true
				});

				friendToLevel.Add (f1.Last (), 1);

				var models = f1.Select ((f, i) => {
					// A friend counts as already sent when the gift manager refuses or a gift to
					// them was bought today; such rows start unchecked.
					var isAlreadySent = !_giftManager.CanSendGiftTo (f.Id) || todayRecievers.Contains (f.Id);

					return new FriendsPickerListModel (_socialNetwork.GetUserAvatarUriDelegate) {
						Place = i,
						Level = friendToLevel [f],
						Id = f.Id,
						FirstName = f.FirstName,
						LastName = f.LastName,
						IsChecked = !isAlreadySent,
						IsAlreadySent = isAlreadySent,
						MySelf = f.MySelf
					};
				});

				return await popup.ShowFriends (models);
			} else {
				return await popup.ShowFriends (new FriendsPickerListModel[] { });
			}
		}
	}
}
