/*
 * Opens the gifts popup and reports its result. An overlay stays up while the code loads, then the
 * login mode picks the path: VK users with friends permission get friends, system gifts and the
 * maximum gift count; VK users without it go through LoadAsync; all other users get system gifts
 * and the count. The gift intro runs only if no gift was collected yet, then the overlay closes,
 * the popup is shown and the collected gifts are returned.
 */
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
		async void ControllerStarted ()
		{
			// The finally block disposes this overlay on every exit, including the early return.
			var disposable = _overlayFactory.Show(ViewContext);				
			try {					
				PlayBtnClickSound();
				var lucyGift = GetLucyGift ();
				_popup.LoginMode = _session.LoginMode;
				var popup = _popup;
				// Only VK sessions ask the social network; the rest get false.
				popup.HasFriendsPermission = _session.LoginMode == LoginMode.VK ? await _socialNetwork.HasPermission (SocialNetworkPermission.Friends) : false;
				popup = null;

				if (_session.LoginMode == LoginMode.VK) {
					var friendsTupple = new Tuple<bool, Task> (false, null);
					if (_popup.HasFriendsPermission) {
						friendsTupple = await SetFriends ();
						// When SetFriends fails, nothing is shown and Complete is never called.
						if (!friendsTupple.Item1)
							return;
					}

					// Without friends permission the tuple stays (false, null), so this falls to
					// LoadAsync.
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

			// The result copies the gifts collected by the time the popup closes.
			Complete (new GiftsControllerResult (_collectedGifts.ToArray ()));
		}

		protected override void OnStart ()
		{
			// OnStart returns before loading ends; the result arrives later through Complete.
			ControllerStarted ();
		}

	}
}
