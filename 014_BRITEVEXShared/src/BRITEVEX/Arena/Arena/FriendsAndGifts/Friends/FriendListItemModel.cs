/*
 * Adds gift status and balance to the leaderboard row model. It also lets a list row raise the two
 * gift-sending clicks as events, which the popup subscribes to for each friend.
 */
using System;
using Evtero;
using SF.Common.SocialNetwork;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
	public class FriendListItemModel : LeaderboardListItemModel
	{
		/// <summary>
		/// Each event stays null until someone subscribes, which is why it is checked before being
		/// raised.
		/// </summary>
		internal void FireSendFreeSpins() {
			if(SendFreeSpinsClicked != null) {
				SendFreeSpinsClicked();
			}
		}
		internal void FireSendFreeCoins() {
			if(SendFreeCoinsClicked != null) {
				SendFreeCoinsClicked();
			}
		}

		public event Action SendFreeSpinsClicked;
		public event Action SendFreeCoinsClicked;

		public FriendListItemModel(UserAvatarUriDelegate avatarUriFunc) : base(avatarUriFunc) {
		}

		public GiftState GiftStatus {
			get;
			set;
		}
		public double Balance {
			get;
			set;
		}
		/// <summary>
		/// Default is an alias of None, so both compare equal.
		/// </summary>
		public enum GiftState {
			None,
			SentSpins,
			SentCoins,
			SentGiftEarlier,
			RecievedFreeBonus,
			Default = None,
		}
	}
}
