/*
 * Asynchronous client calls for slot play: starting a game, spinning, and driving bonus games,
 * spin mini-games and a multiply-win flow. Every call takes a game type or subtype id.
 */
namespace BRITEVEX.Machines.Networking.API
{
	using System.Threading.Tasks;
	using Model;
	using Shared.API.Model.Game;
    using Shared.API.Model.GameNRE;

	public interface IGameApi
	{
		Task<StartGameResponseEx> StartGame(System.Int32 gameTypeId, System.Int64 contestId);

		/// <summary>
		/// Cheat arguments default to disabled with no lines configuration, so ordinary callers
		/// pass only bet and line values.
		/// </summary>
		Task<SpinResponseEx> Spin(System.Int32 gameSubTypeId, 
							        System.Int32 betId, 
									System.Double betValue, 
									System.Int32 betMultiplierId, 
									System.Int32 betMultiplierValue,
									System.Int32 linesCount, 
									System.Double totalBet, 
									SpinCheat cheat = SpinCheat.Disabled, 
									System.Int32[][] cheatLinesConfig = null);

		Task IgnoreBonus(System.Int32 gameSubTypeId);

		Task DropReplayBonus(System.Int32 gameSubTypeId);

		Task<CommonResponse> StartBonusGame(System.Int32 gameSubTypeId, System.Boolean isRestored, System.Int32 userChoice);

		Task<CommonResponse> BonusChoose(System.Int32 gameSubTypeId, System.Int32 userChoice, System.Int64 bonusId, BonusCheat cheat = BonusCheat.Disabled, System.String addInfo = null);

	    Task<SpinMiniGameWinResponse> SpinMiniGameWin(System.Int32 gameSubTypeId, SpinCheat cheat = SpinCheat.Disabled, System.Int32 choose = 1);
        /// <summary>
        /// MultiplyWinStart, MultiplyWinSelect and MultiplyWinCollect all share the
        /// MultiplyWinResponse type.
        /// </summary>
        Task<MultiplyWinResponse> MultiplyWinStart(System.Int32 gameSubTypeId);
        Task<MultiplyWinResponse> MultiplyWinSelect(System.Int32 gameSubTypeId, System.Int32 userSelection);
        Task<MultiplyWinResponse> MultiplyWinCollect(System.Int32 gameSubTypeId);
    }
}
