/*
 * Models for the GET_SPIN_MINI_GAME_WIN call. The request sends the game and the player's choice.
 * OreSpinMiniGameWinResponse carries the outcome and exposes a ServiceMessage through
 * IPlainResponse. Bet and BetInfo pair a bet id with its value; BetInfo also carries a level id
 * and is the value type of StartGameResponse.bets_info.
 */
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.GameNRE.Converters;
using Newtonsoft.Json;

namespace BRITEVEX.Shared.API.Model.Game
{
    // NRE action: GET_SPIN_MINI_GAME_WIN
    public class SpinMiniGameWinRequest : AuthenticatedRequestBase
    {
        public int game_id;
        public int choose;
        public readonly string cmd = "GET_SPIN_MINI_GAME_WIN";
    }

    public class OreSpinMiniGameWinResponse : IPlainResponse
    {
        public double bet;
        public int lines_count;
        public int free_spins_count;

        public int multiplier;

        public double piggyBankBalance;

        /// <summary>
        /// This field is read through DictionaryConverter instead of Json.NET's default array
        /// handling, so the converter decides how the JSON value becomes the array.
        /// </summary>
        [JsonConverter(typeof(DictionaryConverter))]
        public object[] possible_wins;

        public int winType;
        public int[] winTypes;
        public ServiceMessage ServiceMessage { get; set; }
    }

    public class Bet
    {
        public int id;
        public double value;
    }

    public class BetInfo
    {
        public int id;
        public int level_id;
        public double value;
    }
}
