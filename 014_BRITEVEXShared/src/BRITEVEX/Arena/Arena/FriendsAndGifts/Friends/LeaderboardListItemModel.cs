/*
 * Holds one leaderboard row's data and builds its avatar URL on demand through the delegate given
 * at construction.
 */
using Evtero;
using SF.Common.SocialNetwork;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
	public class LeaderboardListItemModel
	{
		private readonly UserAvatarUriDelegate _avatarUriFunc;

		public LeaderboardListItemModel(UserAvatarUriDelegate avatarUriFunc) {
			_avatarUriFunc = avatarUriFunc;
		}

		/// <summary>
		/// Uses the current Id, so Id must be set before the URL is requested.
		/// </summary>
		public string GetAvatarUri(Size size) {
			return _avatarUriFunc(Id, size.Width, size.Height);
		}

		public string Id {
			get;
			set;
		}

		public int Place {
			get;
			set;
		}

		public long Level {
			get;
			set;
		}

		public string FirstName {
			get;
			set;
		}

		public bool IsMe {
			get;
			set;
		}

		/// <summary>
		/// Example output: "LeaderboardListItemModel(Name: Player1, Place: 2, Level: 15)".
		/// </summary>
		public override string ToString() {
			return string.Format("LeaderboardListItemModel(Name: {0}, Place: {1}, Level: {2})", FirstName, Place, Level);
		}
	}
}
