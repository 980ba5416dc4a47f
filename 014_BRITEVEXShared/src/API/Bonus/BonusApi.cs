/*
 * Client-side calls to the server's bonus service, plus the request and response types they
 * exchange. Each public method builds a request factory from the current GameSession's user and
 * session ids and hands it, together with a fixed RpcAddress, to ApiBase's MakeRequest, returning
 * the deserialized answer. Bonus types are turned into server strings by GetBonusTypeStr on the
 * way out. On the way in, GiftBonusConverter turns server strings back into BonusType and picks
 * the concrete bonusInfo class from BonusDataBase.BonusesDataTypes. System gift texts can then
 * have their placeholders filled by ParseBonusInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.API.Model;
using Evtero.Ext;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using VDS.Shared.API.Bonus;
using TypeExtensions = Evtero.Ext.TypeExtensions;

namespace BRITEVEX.Shared.API.Bonus
{
	public class BonusApi : ApiBase, IMegaBonusApi
	{
		private static readonly RpcAddress HourlyBonusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/checkForHourlyBonus.do");
		/// <summary>
		/// Every address here uses the Infrastructure communicator; the hourly, mega and
		/// system-gift collect calls all share CollectBonusRpc and differ only in the request body
		/// they send.
		/// </summary>
		private static readonly RpcAddress CollectBonusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/collectBonus.do");
		private static readonly RpcAddress SpinMegaBonusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/spinMegaBonus.do");
		private static readonly RpcAddress GetMegaBonusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/getMegaBonusValues.do");
		private static readonly RpcAddress NeedRecoverRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/needRecover.do");
		
		private static readonly RpcAddress SpinBonusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/spinBonus.do");
		private static readonly RpcAddress GetUserBonusesRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/getUserBonuses.do");
		/// <summary>
		/// RejectBonusRpc alone is built with WithExpectNullData, and RejectSystemGift is its only
		/// caller here.
		/// </summary>
		private static readonly RpcAddress RejectBonusRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/rejectBonus.do").WithExpectNullData();

		private static readonly RpcAddress GetInvitedFriendsRpc = new RpcAddress(ServerCommunicator.Infrastructure,  "bonusservice/invitefriends/getInvitedFriends.do");
		private static readonly RpcAddress InviteFriendsRpc = new RpcAddress(ServerCommunicator.Infrastructure, "bonusservice/invitefriends/inviteFriends.do");

		/// <summary>
		/// The session is read inside each request factory rather than here, so every request
		/// carries the ids current when the factory runs.
		/// </summary>
		private readonly GameSession _gameSession;
		
		public BonusApi(ApiRequestManager apiRequestManager, GameSession gameSession) : base(apiRequestManager)
		{
			_gameSession = gameSession;
		}

		public async Task<List<UserBonus>> GetSystemGifts()
		{
			// Keeps only Compensation and Promotional entries, the two types GiftBonusConverter
			// reads with SystemGiftBonusInfo; GOLDEN_SPIN and unrecognised bonuses from the same
			// call are dropped.
			var bList = await GetUserBonuses();

			return bList.Where(b => b.bonusType == BonusType.Compensation || b.bonusType == BonusType.Promotional).ToList();
		}

		public async Task<CollectSystemGiftResponse> CollectSystemGift(long bonusId, BonusType bonusType)
		{
			// bonusType is sent as the upper-cased enum name, so Compensation becomes COMPENSATION
			// and Promotional becomes PROMOTIONAL, the strings GiftBonusConverter reads back; it
			// does not pass through GetBonusTypeStr and so never throws for an unmapped type.
			Func<CollectSystemGiftRequest> createRequest = () => new CollectSystemGiftRequest
			{
				userId = _gameSession.Session.UserId,

				session_id = _gameSession.Session.SessionId,
				user_id = _gameSession.Session.UserId,

				bonusId = bonusId,
				bonusType = bonusType.ToString().ToUpper()
			};

			return await MakeRequest<CollectSystemGiftResponse>(CollectBonusRpc, createRequest, false).ConfigureAwait(false);
		}

		/// <summary>
		/// Collects the gift that the bonus id alone identifies; the request leaves bonusType unset.
		/// </summary>
		public async Task<CollectSystemGiftResponse> CollectSystemGift(long bonusId)
		{
			Func<CollectSystemGiftRequest> createRequest = () => new CollectSystemGiftRequest
			{
				userId = _gameSession.Session.UserId,

				session_id = _gameSession.Session.SessionId,
				user_id = _gameSession.Session.UserId,

				bonusId = bonusId
			};

			return await MakeRequest<CollectSystemGiftResponse>(CollectBonusRpc, createRequest, false).ConfigureAwait(false);
		}

		public async Task<RejectGiftResponse> RejectSystemGift(long bonusId)
		{
			// Reuses the collect request shape with only bonusId set, but sends it to
			// RejectBonusRpc and reads the answer as RejectGiftResponse.
			Func<CollectSystemGiftRequest> createRequest = () => new CollectSystemGiftRequest
			{
				userId = _gameSession.Session.UserId,

				session_id = _gameSession.Session.SessionId,
				user_id = _gameSession.Session.UserId,

				bonusId = bonusId
			};

			return await MakeRequest<RejectGiftResponse>(RejectBonusRpc, createRequest, false).ConfigureAwait(false);
		}
		public async Task<SpecialBonusInfo> GetHourlyBonus()
		{
			// Unlike the other bonus requests, this one also carries the social-network id
			// user_sn_id from the session.
			Func<GetSpecialBonusRequest> createRequest = () =>
				new GetSpecialBonusRequest
				{
					userId = _gameSession.Session.UserId,

					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId,
					user_sn_id = _gameSession.Session.UserSnId
				};
			var response = await MakeRequest<SpecialBonusInfo>(HourlyBonusRpc, createRequest, true).ConfigureAwait(false);

			return response;
		}

		public async Task<CollectHourlyBonusResponse> CollectHourlyBonus()
		{
			// No bonus type is set because CollectHourlyBonusRequest defaults bonusType to
			// SPECIAL_BONUS, the same string GetBonusTypeStr gives for SpecialBonus.
			Func<CollectHourlyBonusRequest> createRequest = () =>
				new CollectHourlyBonusRequest
				{
					userId = _gameSession.Session.UserId,

					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId
				};

			return await MakeRequest<CollectHourlyBonusResponse>(CollectBonusRpc, createRequest, false).ConfigureAwait(false);
		}

		public async Task<CollectMegaBonusResponse> CollectMegaBonus(bool isPageLiked, long bonusId, BonusType bonusType)
		{
			// like carries the page-liked flag as 1 or 0, and bonusType goes through
			// GetBonusTypeStr, so a type outside its five cases throws NotSupportedException when
			// the factory runs.
			Func<CollectMegaBonusRequest> createRequest = () =>
				new CollectMegaBonusRequest
				{
					bonusType = GetBonusTypeStr(bonusType),
					userId = _gameSession.Session.UserId,

					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId,

					like = isPageLiked ? 1 : 0,
					bonusID = bonusId
				};

			return await MakeRequest<CollectMegaBonusResponse>(CollectBonusRpc, createRequest, false).ConfigureAwait(false);
		}

		public async Task<SpinMegaBonusResponse> SpinMegaBonus(BonusType bonusType)
		{
			Func<SpinMegaBonusRequest> createRequest = () =>
				new SpinMegaBonusRequest
				{
					userId = _gameSession.Session.UserId,
					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId,
					bonusType = GetBonusTypeStr(bonusType)
				};

			return await MakeRequest<SpinMegaBonusResponse>(SpinMegaBonusRpc, createRequest, true).ConfigureAwait(false);
		}

		public async Task<MegaBonusValuesResponse> GetMegaBonus(BonusType bonusType)
		{
			// The answer holds segment values and special-segment flags keyed by string, plus the
			// friend and like modifiers.
			Func<GetMegaBonusRequest> createRequest = () =>
				new GetMegaBonusRequest
				{
					userId = _gameSession.Session.UserId,

					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId,

					bonusType = GetBonusTypeStr(bonusType)
				};

			return await MakeRequest<MegaBonusValuesResponse>(GetMegaBonusRpc, createRequest, true).ConfigureAwait(false);
		}

		public async Task<NeedRecoveryResponse> NeedRecover()
		{
			// The response's BonusType property maps the returned string back to the enum and
			// falls back to MegaBonus.
			Func<NeedRecoverRequest> createRequest = () =>
				new NeedRecoverRequest
				{
					userId = _gameSession.Session.UserId,
					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId
				};

			return await MakeRequest<NeedRecoveryResponse>(NeedRecoverRpc, createRequest, true).ConfigureAwait(false);
		}

		public async Task<SpinBonusResponse> SpinBonus(BonusType bonusType)
		{
			// Same request shape as SpinMegaBonus, but sent to spinBonus.do and answered with a
			// multiplier list and a selected index instead of segments.
			Func<SpinBonusRequest> createRequest = () =>
				new SpinBonusRequest
				{
					userId = _gameSession.Session.UserId,
					session_id = _gameSession.Session.SessionId,
					user_id = _gameSession.Session.UserId,
					bonusType = GetBonusTypeStr(bonusType)
				};

			return await MakeRequest<SpinBonusResponse>(SpinBonusRpc, createRequest, true).ConfigureAwait(false);
		}

		/// <summary>
		/// Maps the enum to the server's string form for five values only: for example, GoldenBonus
		/// gives GOLDEN_SPIN and LottoBonus gives LUCY_LOTTO_BONUS. Any other value, including
		/// Compensation, Promotional and Undefined, reaches the throw with the enum name as the
		/// message.
		/// </summary>
		private string GetBonusTypeStr(BonusType type)
		{
			switch (type)
			{
				case BonusType.SpecialBonus:		return "SPECIAL_BONUS";
				case BonusType.MegaBonus:			return "MEGA_BONUS";
				case BonusType.RespinMegaBonus:		return "RESPIN_MEGABONUS";
				case BonusType.GoldenBonus:			return "GOLDEN_SPIN";
				case BonusType.LottoBonus:			return "LUCY_LOTTO_BONUS";
					
			}

			throw new NotSupportedException(type.ToString());
		}

		//--------------------------------------------------------------
		#region API - friend

		public async Task<InviteFriendsResponse> InviteFriends(string friends)
		{
			// The session, user and social-network ids are each sent under both camelCase and
			// snake_case names. friends is passed through unchanged as friendsCredentials, and
			// platformId is fixed at 0.
			Func<InviteFriendsRequest> createRequest = () =>
				new InviteFriendsRequest
				{
					sessionId = _gameSession.Session.SessionId,
					session_id = _gameSession.Session.SessionId,

					userId = _gameSession.Session.UserId,
					user_id = _gameSession.Session.UserId,

					userSnId = _gameSession.Session.UserSnId,
					user_sn_id = _gameSession.Session.UserSnId,

					platformId = 0,
					friendsCredentials = friends,
					include_closed = true
				};

			return await MakeRequest<InviteFriendsResponse>(InviteFriendsRpc, createRequest, true).ConfigureAwait(false);
		}

		public async Task<GetInvitedFriendsResponse> GetInvitedFriends()
		{
			// Carries the same identity fields as InviteFriends, without the friend list or the
			// platform id.
			Func<GetInvitedFriendsRequest> createRequest = () =>
				new GetInvitedFriendsRequest
				{
					sessionId = _gameSession.Session.SessionId,
					session_id = _gameSession.Session.SessionId,

					userId = _gameSession.Session.UserId,
					user_id = _gameSession.Session.UserId,

					userSnId = _gameSession.Session.UserSnId,
					user_sn_id = _gameSession.Session.UserSnId,
					include_closed = true
				};

			return await MakeRequest<GetInvitedFriendsResponse>(GetInvitedFriendsRpc, createRequest, true).ConfigureAwait(false);
		}

		#endregion

		//--------------------------------------------------------------
		#region API - User Bonuses

		/// <summary>
		/// Reads the player's bonuses again, so the bonus popups show the current rewards.
		/// </summary>
		public Task<List<UserBonus>> Get()
		{
			return GetUserBonuses();
		}

		public async Task<List<UserBonus>> GetUserBonuses()
		{
			// The answer is read as a list of UserBonus, so each element goes through
			// GiftBonusConverter, which fills bonusInfo only for types registered in
			// BonusDataBase.BonusesDataTypes.
			Func<NeedRecoveryRequest> createRequest = () =>
				new NeedRecoveryRequest
				{
					userId = _gameSession.Session.UserId,
					user_id = _gameSession.Session.UserId,
					session_id = _gameSession.Session.SessionId,
				};

			return await MakeRequest<List<UserBonus>>(GetUserBonusesRpc, createRequest, true).ConfigureAwait(false);
		}

		#endregion
	}

	#region Entities

	/// <remarks>Valid for mega and special bonuses</remarks>
	public class BonusSegment
	{
		/// <remarks>Only for mega bonus</remarks>
		public int value { get; set; }

		/// <remarks>Only for mega bonus</remarks>
		public int weight { get; set; }

		/// <remarks>Only for mega bonus</remarks>
		public double multiplier { get; set; }

		public int segmentId { get; set; }

		/// <remarks>Only for mega bonus</remarks>
		public bool specialSegment { get; set; }
	}

	/// <summary>Возвращается из collectBonus</summary>
	public class CollectMegaBonusResponse
	{
		public long bonusId;
		public double bonusValue;
		public string bonusType;
		public string bonusOperationStatus;
		public double balance;
		public MegaBonusInfo bonusInfo;
		public bool respinAvailable;

		/// <summary>0 - flow1, 1 - flow2</summary>
		public int goldenSpinFlow;
	}

	public class GetSystemGiftBonusesRequest : AuthenticatedRequestBase
	{
	}

	#region User Bonuses

	/// <summary>
	/// The attribute sends every UserBonus that Json.NET reads through GiftBonusConverter. This is
	/// needed because bonusInfo is declared as the abstract BonusDataBase, and its concrete class
	/// depends on bonusType.
	/// </summary>
	[JsonConverter(typeof(GiftBonusConverter))]
	public class UserBonus
	{
		public long bonusId;
		public BonusType bonusType;
		public long bonusActiveFromTs;
		public long bonusActiveToTs;
		public double bonusValue;
		public BonusDataBase bonusInfo;
	}

	public class SystemGiftBonusInfo : BonusDataBase
	{
		public string messageTemplate;
		public string imageUrl;
		public string senderName;
	}

	public class RecoveryBonusInfo : BonusDataBase
	{
		public double origTransactionAmount;
		public double origTransactionCost;
		public double[] multipliers;
		public SpinMegaBonusResponse spinResultDto;
	}

	public static class SystemGiftBonusInfoExtention
	{
		/// <summary>
		/// Fills the placeholders in senderName and messageTemplate in place and returns the same
		/// instance; null or empty fields are left untouched.
		/// </summary>
		public static SystemGiftBonusInfo ParseBonusInfo(this SystemGiftBonusInfo info, GameSession gameSession, LoyaltySettings loyaltySettings, TrsService trsService)
		{
			if (!string.IsNullOrEmpty(info.senderName))
			{
				info.senderName = ParseString(info.senderName, gameSession, loyaltySettings, trsService);
			}
			if (!string.IsNullOrEmpty(info.messageTemplate))
			{
				info.messageTemplate = ParseString(info.messageTemplate, gameSession, loyaltySettings, trsService);
			}
			return info;
		}

		private static string ParseString(string str, GameSession gameSession, LoyaltySettings loyaltySettings, TrsService trsService)
		{
			// The tier comes from the loyalty social status only when TRS and loyalty are enabled;
			// otherwise every player sees the Bronze status name.
			var tier = trsService.IsTrsAndLoyaltyEnabled
				? TotalRewardsSocialStatusExtension.ToStatusName(loyaltySettings.SocialStatus.Value)
				: TotalRewardsSocialStatusExtension.ToStatusName(LoyaltyStatus.Bronze);

			// Each Replace swaps every occurrence of its placeholder, matching case exactly, so
			// {Balance} is left as it is. A null PlayerName removes {user_name}, since
			// string.Replace treats a null new value as empty.
			return str
				.Replace("{balance}", TypeExtensions.ToCommaSeparatedString(gameSession.Balance))
				.Replace("{user_name}", gameSession.PlayerName)
				.Replace("{tier}", tier)
				.Replace("{xp}", TypeExtensions.ToCommaSeparatedString(gameSession.Experience));
		}
	}

	public abstract class BonusDataBase
	{
		/// <summary>
		/// Gives the concrete class GiftBonusConverter reads bonusInfo into, and Promotional and
		/// Compensation share SystemGiftBonusInfo. A type with no entry leaves bonusInfo null, so a
		/// new gift kind needs both an entry here and a string case in
		/// GiftBonusConverter.GetBonusType.
		/// </summary>
		public static readonly Dictionary<BonusType, Type> BonusesDataTypes = new Dictionary<BonusType, Type>
		{
			{ BonusType.Promotional, typeof(SystemGiftBonusInfo) },
			{ BonusType.Compensation, typeof(SystemGiftBonusInfo) },
			{ BonusType.GoldenBonus, typeof(RecoveryBonusInfo) }
		};
	}

	public class GiftBonusConverter : JsonConverter
	{
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Loads the whole object first because bonusInfo can only be deserialized once
			// bonusType is known, and JSON does not fix key order.
			var jObject = JObject.Load(reader);

			var bonusObject = new UserBonus
			{
				bonusId = jObject.Value<long>("bonusId"),
				bonusActiveFromTs = jObject.Value<long>("bonusActiveFromTs"),
				bonusActiveToTs = jObject.Value<long>("bonusActiveToTs"),
				bonusValue = jObject.Value<double>("bonusValue"),
				bonusType = GetBonusType(jObject.Value<string>("bonusType"))
			};

			Type type;
			// Example: GOLDEN_SPIN maps to GoldenBonus, the dictionary yields RecoveryBonusInfo,
			// and bonusInfo is read as that class. An unknown string maps to Undefined, finds no
			// entry, and leaves bonusInfo null.
			if (BonusDataBase.BonusesDataTypes.TryGetValue(bonusObject.bonusType, out type))
			{
				bonusObject.bonusInfo = (BonusDataBase) jObject.GetValue("bonusInfo").ToObject(type);
			}

			return bonusObject;
		}

		/// <summary>
		/// Only three server strings are recognised, and everything else, including null, becomes
		/// Undefined. COMPENSATION and PROMOTIONAL match the upper-cased enum names that
		/// CollectSystemGift sends.
		/// </summary>
		private BonusType GetBonusType(string type)
		{
			switch(type)
			{
				case "COMPENSATION":	return BonusType.Compensation;
				case "PROMOTIONAL":		return BonusType.Promotional;
				case "GOLDEN_SPIN":		return BonusType.GoldenBonus;
				default:				return BonusType.Undefined;
			}
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType.GetTypeInfo().IsSubclassOf(typeof(UserBonus));
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returning false tells Json.NET not to use this converter when writing, so WriteJson is
		/// not reached by normal serialization.
		/// </summary>
		public override bool CanWrite
		{
			get { return false; }
		}
	}

	#endregion

	#region Collect System Gift

	public class CollectSystemGiftRequest : AuthenticatedRequestBase
	{
		public long bonusId;
		public string bonusType;
	}

	public class CollectSystemGiftResponse
	{
		public long bonusId;
		public double bonusValue;
		public string bonusType;
		public string bonusOperationStatus;
		public double balance;
		public object bonusInfo;
	}

	#endregion

	#region Friend requests

	public class GetInvitedFriendsRequest : AuthenticatedRequestBase
	{
		public bool include_closed;
		/// <summary>
		/// cmd repeats the last segment of the matching RPC path, and every request class here with
		/// a cmd field follows the same pairing.
		/// </summary>
		public readonly string cmd = "getInvitedFriends.do";
	}

	public class GetInvitedFriendsResponse
	{
		public long firstInviteInMillis;
		public string[] invitedFriends;
	}

	#endregion

	#region Special Bonus Entities ( Hourly Bonus )

	public class GetSpecialBonusRequest : AuthenticatedRequestBase
	{
		public string userId;
		public string user_sn_id;

		public readonly string cmd = "checkForHourlyBonus.do";
	}

	public class CollectHourlyBonusRequest : AuthenticatedRequestBase
	{
		public string userId;
		public string bonusType = "SPECIAL_BONUS";

		public readonly string cmd = "collectBonus.do";
	}

	/// <summary>Возвращается из collectBonus</summary>
	public class CollectHourlyBonusResponse
	{
		public double balance;
		public long bonusId;
		public SpecialBonusInfo bonusInfo;
		public string bonusOperationStatus;
		public string bonusType;
		public double? bonusValue;
	}

	#endregion

	#region Mega Bonus Entities

	public class CollectMegaBonusRequest : AuthenticatedRequestBase
	{
		public string bonusType;
		public string userId;

		public int like;
		public long bonusID;

		public readonly string cmd = "collectBonus.do";
	}

	public class GetMegaBonusRequest : AuthenticatedRequestBase
	{
		public string userId;
		public string bonusType;
	}

	#endregion

	#region Friends && invite

	public class InviteFriendsRequest : AuthenticatedRequestBase
	{
		public int platformId;
		public string friendsCredentials;
		public bool include_closed;
		public readonly string cmd = "inviteFriends.do";
	}

	public class InviteFriendsResponse
	{
		public string operationStatus;
		public string[] invitedFriends;
		public double balance;
		public double bonusValue;
		public bool bonusHistoryStoring;
	}

	#endregion

	#region Recovery

	public class NeedRecoverRequest : AuthenticatedRequestBase
	{
		public string userId;
	}

	public class NeedRecoveryResponse
	{
		public string bonusType;
		public bool needRecover;

		/// <summary>
		/// The enum is qualified with global:: because inside this class the name BonusType refers
		/// to this property, not to the enum type.
		/// </summary>
		public BonusType BonusType
		{
			get
			{
				switch(bonusType)
				{
					case "MEGA_BONUS":			return global::BRITEVEX.Shared.API.Bonus.BonusType.MegaBonus;
					case "GOLDEN_SPIN":			return global::BRITEVEX.Shared.API.Bonus.BonusType.GoldenBonus;
					case "RESPIN_MEGABONUS":	return global::BRITEVEX.Shared.API.Bonus.BonusType.RespinMegaBonus;
					// Any other string, including null, is treated as MegaBonus.
					default:					return global::BRITEVEX.Shared.API.Bonus.BonusType.MegaBonus;
				}
			}
		}
	}

	#endregion

	#region Bonus information entities

	public class BonusInfoBase
	{
		public int specialBonusCounter;
		public int timeToNextBonus;
	}

	public class SpecialBonusInfo : BonusInfoBase
	{
		public int timeToLottoBonus;
		public int timeToDisableLottoBonus;
		public bool lottoActive;
	}

	public class MegaBonusInfo : BonusInfoBase
	{
		public bool turboMode;
		public bool recentPayer;
		public int interval;
		public double likeBonusAmount;

		public bool bonusHistoryStoring;

		public bool kafkaBonusHistoryStoring;
	}

	#endregion

	#region Response for get mega bonus values entity

	public class MegaBonusValuesResponse
	{
		public double bonusMultiplier;
		public double totalMaxMegaBonusValue;
		public int friendsCount;
		public int friendsModifier;
		public int likesModifier;
		public Dictionary<string, double> segments;
		public Dictionary<string, bool> specialSegments;
	}

	#endregion

	#region Spin bonus

	public class SpinBonusRequest : AuthenticatedRequestBase
	{
		public readonly string cmd = "spinBonus.do";
		public string userId;
		public string bonusType;
	}

	public class SpinBonusResponse
	{
		public MultipliersBonusInfo multipliersBonusInfo;
		public double bonusValue;

		public class MultipliersBonusInfo
		{
			public List<double> multipliers;

			public int selectedIndex;
		}
	}

	public class SpinMegaBonusRequest : AuthenticatedRequestBase
	{
		public readonly string cmd = "spinMegaBonus.do";
		public string userId;
		public string bonusType;
	}

	public class SpinMegaBonusResponse
	{
		public double totalAmount;
		public double megaBonusAmount;
		public double likeBonusAmount;
		public double friendsBonusAmount;

		/// <remarks>Only for mega bonus</remarks>
		public BonusSegment[] bonusSegments;

		public int winId;

		public int friendsPercent;
		public int likePercent;

		/// <summary>More then 0 if liked</summary>
		public double bonusIfLiked;

		public long bonusId;

		public int? tierId;
	}
	#endregion

	#endregion
}
