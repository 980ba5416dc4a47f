/*
 * Lobby models for the game catalogue and for progressive jackpots. GetGamesInfoRequest sends
 * GET_GAMES_INFO. GameInfoDto mirrors one game's settings as the server sends them, with
 * AdditionalData nested inside it. The jackpot requests add nothing, or only a game id, to the
 * authenticated base. GameJackpots groups GameJackpotDto entries under one game id.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using BRITEVEX.Shared.API.Infra;

namespace BRITEVEX.Shared.API.Model.Lobby
{
	// action: GET_GAMES_INFO
	public class GetGamesInfoRequest : AuthenticatedRequestBase
	{
		public readonly string cmd = "GET_GAMES_INFO";
	}

    public class AdditionalData 
    {
        public bool dynamic_sof_wedges;
        public float wof_state;
    }

    /// <summary>
    /// Field names mirror the JSON keys, so renaming a field other than by case stops Json.NET from
    /// filling it. Many yes/no values here are ints, such as is_maintenance, while others are
    /// bools, such as is_new.
    /// </summary>
    public class GameInfoDto
    {
        public int is_developer_mode;
        public string game_type_resource_file;
        public int level_type;
        public int default_bet_value_id;
        public int increase_max_bet_grade;
        public string min_app_version;
        public int is_maintenance;
        public int gift_bet_id;
        public bool is_suported_don;
        public int don_id;
        public string icon_version;
        public int room_type;
        public int game_position;
        public int game_engine;
        public int is_upcoming_game;
        public int is_featured;
        public int minimum_required_tier;
        public int is_support_unlock_machine;
        public int old_level_type;
        public string platform;
        public int default_lines_count;
        public int file_size;
        public bool isPluginSupported;
        public int is_rooms_in_lobby_changed;
        public int client_engine;
        public int generic_game_type_id;
        public int game_type_id;
        public string game_version;
        public string game_icon;
        public bool is_gift_allowed;
        public int is_upcomming;
        public int is_predefined_spins_activated;
        public string game_type_name;
        public int is_open_by_level;
        public string game_desc;
        public int is_open_by_tier;
        public int forced_max_level;
        public int forced_min_level;
        public int pay_to_unlock_status;
        public int don_supported_in_level;
        public double ee_reward_amount;
        public int featured_level;
        public string game_type_config_file;
        public string created_ts;
        public int room;
        /// <summary>
        /// This is a long, unlike most counters here, so it can hold values above int range.
        /// </summary>
        public long open_in_room_remain_time;
        public bool is_new;
        public AdditionalData additional_data;
    }

    /// <summary>
    /// Carries only the authenticated base fields; unlike the other requests here, it has no cmd
    /// field.
    /// </summary>
    internal class GetProgressiveJackpotsRequest : AuthenticatedRequestBase
    {
    }

    /// <summary>
    /// Asks for one game's jackpots. gameId is camelCase, unlike game_id elsewhere, and the payload
    /// key follows that spelling.
    /// </summary>
    internal class GetGameProgressiveJackpotRequest : AuthenticatedRequestBase
    {
        public int gameId;
    }

    public class GameJackpotDto
    {
        public int id;
        public bool won;
        public double prize;
        public int iconCount;
        public int combinationMultiplier;
        public double maxTotalBet;
    }

    public class GameJackpots
    {
        public int gameId;
        public List<GameJackpotDto> jackpots;
    }

}
