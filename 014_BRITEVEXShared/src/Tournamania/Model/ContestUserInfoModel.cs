/*
 * Turns a player's UserInfoDto into a leaderboard entry. The server rank is shifted by one and the
 * value is divided by the given divider to get the score. A player whose userSnId is null is
 * treated as standalone: the supplied sprite sheet is kept and no avatar delegate is stored. For
 * everyone else, GetAvatarForSize resolves the avatar through that delegate.
 */
using Evtero;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common.Model;
using XLog;

namespace BRITEVEX.Shared.Tournamania.Model
{
	public class ContestUserInfoModel
	{
		/// <summary>
		/// Set only for non-standalone users and null otherwise, so GetAvatarForSize is only usable
		/// when IsStandalone is false.
		/// </summary>
		private readonly UserAvatarUriDelegate _avatarFunc;

		public readonly bool IsMe;
		public readonly bool IsInPrizeList;

		public readonly string SnId;
		public readonly string Name;
		public readonly double Score;
		public readonly int Rank;
		public readonly int ContestMaxPlayers;
		public readonly double Prize;


		/// <summary>
		/// standalone contests left users avatar as framesheet index
		/// </summary>
		public readonly bool IsStandalone;
		
		/// <summary>
		/// used only for standalone contests thirdparty users
		/// </summary>
		public readonly Evtero.Graphics.SpriteFrameSheet StandaloneAvatar;


		/// <summary>
		/// True only when the player is marked out of contest and still has a positive score.
		/// </summary>
		public readonly bool IsPlayingContestInLooserGroup;

		public bool HasEnteredContest
		{
			get
			{
				return Score > 0;
			}
		}

		/// <summary>
		/// Rank is the server rank plus one, so a server rank of -1 gives 0 and HasRank is false,
		/// while a server rank of 0 gives 1.
		/// </summary>
		public bool HasRank
		{
			get
			{
				return Rank > 0;
			}
		}

		public string GetAvatarForSize(Size size)
		{
			return _avatarFunc(SnId, size.Width, size.Height);
		}

		/// <summary>
		/// usersInSortedTh defaults to -1 when the caller does not supply it and is stored as
		/// ContestMaxPlayers.
		/// </summary>
		public ContestUserInfoModel(UserInfoDto userInfoDto, UserAvatarUriDelegate avatarFunc,
			int divider,
			bool isMe = false,
			bool isOutOfContest = false,
			bool isInPrizeList = false,
			int usersInSortedTh = -1,
			Evtero.Graphics.SpriteFrameSheet standaloneAvatar = null)
		{
			Name = userInfoDto.firstName;
			Rank = userInfoDto.rank + 1;
			Prize = userInfoDto.userPrize;
			Score = userInfoDto.value/divider;
			IsPlayingContestInLooserGroup = isOutOfContest && Score > 0;
			SnId = userInfoDto.userSnId;
			IsMe = isMe;
			IsInPrizeList = isInPrizeList;
			ContestMaxPlayers = usersInSortedTh;


			IsStandalone = userInfoDto.userSnId == null;

			if (IsStandalone)
			{
				StandaloneAvatar = standaloneAvatar;
			}
			else
			{
				_avatarFunc = avatarFunc;
			}
			
		}
	}
}
