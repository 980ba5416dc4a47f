/*
 * Wire models for slot-game calls. The older requests derive from AuthenticatedRequestBase and add
 * a fixed cmd string plus a game_id. The Nre* request objects share NreRequestObject, which
 * carries a SessionInfo, an action, a cmd and game type ids. On the reply side, UserBet describes
 * a spin's bet state, reels, win lines and score, and both SpinResponse and StartGameResponse
 * embed it. BonusGameResponse describes one bonus step. A few fields are read through
 * DictionaryConverter.
 */
using System.Collections.Generic;
using Evtero;
using BRITEVEX.Shared.API.Model.GameNRE.Converters;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Server.Model;
using Newtonsoft.Json;

namespace BRITEVEX.Shared.API.Model.Game
{
	internal class BonusChooseRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public long bonus_uid;
		public int choose;
		public int cheat_id;
		public string add_info;
		/// <summary>
		/// This defaults to true, so the flag is sent as true unless a caller clears it.
		/// </summary>
		public bool is_bonus_room_supported = true;
		/// <summary>
		/// A readonly instance field is still serialized by Json.NET, which is how the command name
		/// reaches the payload.
		/// </summary>
		public readonly string cmd = "GET_NEXT_BONUS_LEVEL";
	}

	public class BonusGameResponse
	{
		public double amount;
		public double level_amount;
		public int bonus_state;
		public double total_bet;
		public int bonus_level;
		public int multiplier;
		public int bonus_round;
		public int user_selection;
		public long bonus_uid;
		public bool replay_bonus;
		public int bonus_fin_type;
		public double win_amount;
        public string add_info;

		/// <summary>
		/// The array members here are properties rather than fields. Json.NET fills both kinds, so
		/// the difference does not change the wire format.
		/// </summary>
		public int[] icons { get; set; }
		public double[] values { get; set; }
		public int[] cards { get; set; }
        /// <summary>
        /// zIcons goes through DictionaryConverter instead of default object-array handling.
        /// </summary>
        [JsonConverter(typeof(DictionaryConverter))]
        public object[] zIcons { get; set; }
        /// <summary>
        /// This is recursive: each history entry has the same shape as the whole response and can
        /// hold its own history.
        /// </summary>
        public BonusGameResponse[] bonus_step_history { get; set; }
        public int[] winTypes { get; set; }
	}

	internal class IgnoreBonusGameRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public readonly string cmd = "IGNORE_CURREN_BONUS";
	}

	// action: SPIN

	public class ScoreInfo
	{
		public double balance;
		public long current_level_reward;
		public double experience;
		public int level;
		public long mega_bonus_up_to;
		public long next_level_experience;
		public long next_level_reward;
		public long prev_level_experience;
        public double trSocialPointsForLevelUp;
    }

	public class SpinRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public int lines_count;
		public int bet_id;
		public int cheat_id;
		public bool accept_rb;
		public readonly string cmd = "SPIN";
	}

    public class ProcessBetActionRequest : AuthenticatedRequestBase
    {
        /// <summary>
        /// Unlike the other requests, cmd here is a plain writable field with no default, so the
        /// caller must set both action and cmd before sending.
        /// </summary>
        public string action;
        public string client_request;
        public string cmd;
    }

    public class NreStartGameRequestObject : NreRequestObject
    {
        public long contestInstanceID;
    }

    /// <summary>
    /// This is the shared base for the Nre* request objects; derived classes add their bet or
    /// contest fields to these.
    /// </summary>
    public class NreRequestObject
    {
        public SessionInfo sessionInfo;
        public string action;
        public bool isTest;
        public string cmd;
        public bool guest;
        public int gameTypeId;
        public int gameSubTypeId;
        /// <summary>
        /// cheat starts as an empty string instead of null, so it is always present in the payload
        /// unless changed.
        /// </summary>
        public string cheat = string.Empty;
    }

    public class NreSpinRequestObject : NreRequestObject
    {
        public int betId;
        public double betValue;
        public int betMultiplierValue;
        public int betMultiplierId;
        public int contestInstanceID;
        public string cheatValue;
        public int linesCount;
        public double totalBet;
    }

    public class NreGetSpinMiniGameWinRequestObject : NreRequestObject
    {
        public int contestInstanceID;
        public int choose;
        /// <summary>
        /// These two fields are typed object, so whatever is assigned to them is serialized as-is.
        /// </summary>
        public object bonusUniqueId;
        public object additionalParams;
    }

    public class SessionInfo
    {
        public string sessionId;
        public string userSnId;
        public string userDbId;
        public string language = "en";

        /// <summary>
        /// The constructor copies the three ids from the ServerSession. language is not set from
        /// the session and stays "en" unless changed afterwards.
        /// </summary>
        public SessionInfo(ServerSession session)
        {
            this.sessionId = session.SessionId;
            this.userDbId = session.UserId;
            this.userSnId = session.UserSnId;
        }
    }

    public class SpinResponse
	{
		public bool app_msg;
		public bool is_developer_mode;
		public bool is_maintenance;
		public UserBet user_bet;
	}

	// action: START_BONUS_GAME
	public class StartBonusGameRequest : AuthenticatedRequestBase
	{
		public string restore_bi;
		public int game_id;
		public readonly string cmd = "START_BONUS_GAME";
		public bool is_bonus_room_supported = true;
	}

	// action: START_GAME
	public class StartGameRequest : AuthenticatedRequestBase
	{
		public int game_id;
		public int contest_id;
		public bool isTest;
		public bool guest;
		public bool roomSupported;
		public readonly string cmd = "START_GAME";
	}

	public class StartGameResponse
	{
		public int don_level;
		public DonObject don_object;
		public int expanding_wild_icon_id;
		public bool is_loyalty_enabled;
		public bool is_replay_bonus_restore;
		public bool is_user_has_bonus;
		public int lines_count;
		public bool replay_bonus_drop;
		public UserBet user_bet;
        public int multiplier;

		/// <summary>
		/// Bet levels keyed by an integer. Each BetInfo also carries its own id.
		/// </summary>
		public Dictionary<int, BetInfo> bets_info { get; set; }

	    /// <summary>
	    /// This is a jagged array: one inner int array per reel, and the inner arrays may differ in
	    /// length.
	    /// </summary>
	    public int[][] reels_to_spin { get; set; }
    }

	public class UserBet
	{
		public Bet bet;
		public int bonus_number;
		public int current_free_spin;
		public double don_balance;
		public double free_spins_amount;
		public double gift_spins_ammount;
		public int giftfree_spins;
        /// <summary>
        /// These two are nullable, so a reply that omits them leaves null rather than 0 or false.
        /// </summary>
        public int? pure_giftfree_spins;
        public bool? is_gift_spin;
		public bool is_bonus;
		public bool isMiniBonus;
		public bool is_scatter;
		public int lines_count;
		public int total_free_spins;
		public int total_giftfree_spins;
		public int total_multiplier_free_spins;
		public double win_amount;
		public double? xp_multiplier;
        public double piggyBankBalance;
        public int user_choose;
        public int multiplier;
        public ScoreInfo score_info;

        /// <summary>
        /// Reel contents keyed by an integer, with one int array per key.
        /// </summary>
        public Dictionary<int, int[]> view_reels { get; set; }

	    public int[] winTypes { get; set; }

        public double[] scatter_pays_prizes { get; set; }

	    /// <summary>
	    /// Win lines keyed by an integer; each WinLine also carries its own line_id.
	    /// </summary>
	    public Dictionary<int, WinLine> win_lines { get; set; }         

        /// <summary>
        /// specificGameParameters is read through DictionaryConverter, so the converter decides the
        /// shape of the dictionary values.
        /// </summary>
        [JsonConverter(typeof(DictionaryConverter))]
        public Dictionary<string,object> specificGameParameters { get; set; }

        
    }

    public class WinLine
    {
        public double amount;
        public bool is_bonus;
        public bool is_scatter;
        public int line_id;
        public bool is_wild_playing;
        public int[] icons { get; set; }
    }
}
