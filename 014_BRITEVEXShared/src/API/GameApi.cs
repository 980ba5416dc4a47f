using System.Threading.Tasks;
using Core.Http;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.Server.Model;
using Communicators = BRITEVEX.Shared.API.Infra.Communicators;

namespace BRITEVEX.Shared.API
{
	/// <summary>
	/// Class for making requests to gameserver, e.g. in quick spin.
	/// </summary>
	public class GameApi : ApiBase
	{
		/// <summary>
		/// Every game call goes through this address on the main server communicator, and its
		/// payload is placed in the query.
		/// </summary>
		public static readonly RpcAddress GameRpc =
			new RpcAddress(Communicators.ServerCommunicator.Main, "Game", RequestPlacement.Query);

		public GameApi(ApiRequestManager apiRequestManager)
			: base(apiRequestManager)
		{
		}

		#region Spin

		/// <summary>
		/// Starts a new player session on the game server for the specific game type. Should be preceded by GetUserInfo request.
		/// </summary>
		/// <param name="gameTypeId">Game id</param>
		/// <param name="session">Server session</param>
		/// <returns>StartGameResponse</returns>
		public async Task<StartGameResponse> StartGame(int gameTypeId, ServerSession session)
		{
			// The request is built lazily by the factory passed to MakeRequest; session fields are
			// read when the factory runs, not when StartGame is called.
			var response = await MakeRequest<StartGameResponse>(GameRpc, () => new StartGameRequest
			{
				game_id = gameTypeId,
				session_id = session.SessionId,
				user_id = session.UserId
			}).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Spins the reels
		/// </summary>
		/// <remarks>Must wait for response to make next request.</remarks>
		/// <param name="gameId">Game id</param>
		/// <param name="linesCount">Lines count</param>
		/// <param name="betId">Bet id</param>
		/// <param name="session">Server session</param>
		/// <param name="cheat">Cheat type</param>
		/// <returns>SpinResponse</returns>
		public async Task<SpinResponse> Spin(int gameId, int linesCount, int betId, ServerSession session, SpinCheat cheat = SpinCheat.None)
		{
			// accept_rb is always sent as true, so no caller can opt out of it through this
			// method.
			var response = await MakeRequest<SpinResponse>(GameRpc, () => new SpinRequest
			{
				game_id = gameId,
				lines_count = linesCount,
				bet_id = betId,
				session_id = session.SessionId,
				user_id = session.UserId,
				cheat_id = GetCheatConstant(cheat),
				accept_rb = true
			}).ConfigureAwait(false);
			return response;
		}

		#endregion

		#region Don game

		/// <summary>
		/// Starts the Don Game for selected game (instead of spinning).
		/// </summary>
		/// <param name="gameId">Game id.</param>
		/// <param name="session">Server session</param>
		public async Task<DonStartResponse> DonStart(int gameId, ServerSession session)
		{
			var response = await MakeRequest<DonStartResponse>(GameRpc, () => new DonStartRequest
			{
				game_id = gameId,
				user_id = session.UserId,
				session_id = session.SessionId
			}).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Selects the card in Don game, that result in refreshing suits arrangement in the next call.
		/// </summary>
		/// <param name="gameId">Game id.</param>
		/// <param name="session">Server session</param>
		/// <param name="userSelection">Card's number in cards row (from left to right)</param>
		/// <param name="gameType">Game type (for Ore don games)</param>
		/// <returns>Response containing new suits and win calculation if any.</returns>
		public async Task<DonNextResponse> DonNext(int gameId, ServerSession session, int userSelection, int gameType = 0)
		{
			// userSelection counts cards from the left; gameType defaults to 0 when the caller is
			// not playing an Ore don game.
			var response = await MakeRequest<DonNextResponse>(GameRpc, () => new DonNextRequest
			{
				game_id = gameId,
				user_id = session.UserId,
				session_id = session.SessionId,
				don_game_type = gameType,
				user_select = userSelection
			}).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Applies the win of the Don Game, should be called after cards are dropped for single don game.
		/// </summary>
		/// <param name="gameId">Game id.</param>
		/// <param name="session">Server session</param>
		public async Task<DonCollectResponse> DonCollect(int gameId, ServerSession session)
		{
			// DonCollect carries no card choice; the server applies whatever win the Don rounds
			// produced.
			var response = await MakeRequest<DonCollectResponse>(GameRpc, () => new DonCollectRequest
			{
				game_id = gameId,
				user_id = session.UserId,
				session_id = session.SessionId
			}).ConfigureAwait(false);
			return response;
		}
		#endregion

		#region Ore game

		/// <summary>
		/// Sends the user's choice for the win of the spin mini game.
		/// </summary>
		/// <param name="gameId">Game id.</param>
		/// <param name="session">ServerSession.</param>
		/// <param name="choice">User's choice.</param>
		public async Task<OreSpinMiniGameWinResponse> SpinMiniGameWin(int gameId, ServerSession session, int choice)
		{
			// choice is passed through as the choose field without range checks, so validation
			// rests with the server.
			var response = await MakeRequest<OreSpinMiniGameWinResponse>(GameRpc, () => new SpinMiniGameWinRequest
			{
				game_id = gameId,
				user_id = session.UserId,
				session_id = session.SessionId,
				choose = choice
			}).ConfigureAwait(false);
			return response;
		}

		#endregion

		#region Bonus game

		/// <summary>
		/// Starts a new session of the bonus game
		/// </summary>
		/// <param name="session">Server session</param>
		/// <param name="gameTypeId">Bonus game id</param>
		/// <param name="restoreBi">Restore BI (pass empty string if none)</param>
		/// <returns>BonusGameResponse</returns>
		public async Task<BonusGameResponse> StartBonusGame(int gameTypeId, string restoreBi, ServerSession session)
		{
			// restoreBi is forwarded as is; callers with nothing to restore pass an empty string,
			// as the parameter notes say.
			var response = await MakeRequest<BonusGameResponse>(GameRpc, () => new StartBonusGameRequest
			{
				game_id = gameTypeId,
				restore_bi = restoreBi,
				session_id = session.SessionId,
				user_id = session.UserId
			}).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Continue playing bonus game, if bonus game was interrupted
		/// </summary>
		/// <param name="gameTypeId">Bonus game id</param>
		/// <param name="session">Server session</param>
		/// <returns>BonusGameResponse</returns>
		public async Task<BonusGameResponse> IgnoreBonus(int gameTypeId, ServerSession session)
		{
			var response = await MakeRequest<BonusGameResponse>(GameRpc, () => new IgnoreBonusGameRequest
			{
				game_id = gameTypeId,
				session_id = session.SessionId,
				user_id = session.UserId
			}).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Drop result and restart session of the bonus game
		/// </summary>
		/// <param name="gameSubTypeId">Bonus game id</param>
		/// <param name="session">Server session</param>
		/// <returns>BonusGameResponse</returns>
		public async Task<BonusGameResponse> DropReplayBonus(int gameSubTypeId, ServerSession session)
		{
			// The gameSubTypeId argument is sent as game_id, the same field the other bonus calls
			// use.
			var response = await MakeRequest<BonusGameResponse>(GameRpc, () => new DropReplayBonusGameRequest()
			{
				session_id = session.SessionId,
				user_id = session.UserId,
				game_id = gameSubTypeId
			}).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Makes the choice of a user
		/// </summary>
		/// <param name="gameSubTypeId">Bonus game id</param>
		/// <param name="userChoice">Selected option by the user</param>
		/// <param name="bonusId">Bonus ID (field bonus.bonus_uid in the response of startBonusGame method)</param>
		/// <param name="session">Server session</param>
		/// <param name="cheat">Applies cheat to specify bonus result</param>
		/// <returns>BonusGameResponse</returns>
		public async Task<BonusGameResponse> BonusChoose(int gameSubTypeId, int userChoice, long bonusId, ServerSession session, BonusCheat cheat = BonusCheat.None, string addInfo = null)
		{
			// bonusId must be the bonus_uid returned by StartBonusGame; addInfo defaults to null
			// and is sent unchanged.
			var response = await MakeRequest<BonusGameResponse>(GameRpc, () => new BonusChooseRequest
			{
				game_id = gameSubTypeId,
				bonus_uid = bonusId,
				choose = userChoice,
				cheat_id = GetCheatConstant(cheat),
				session_id = session.SessionId,
				user_id = session.UserId,
				add_info = addInfo
			}).ConfigureAwait(false);
			return response;
		}

		#endregion

		#region Get constants

		/// <summary>
		/// Maps a spin cheat to the numeric id the server expects; Scatter, RandomFreeSpins, None
		/// and any unknown value all become 0, so they send no cheat.
		/// </summary>
		private static int GetCheatConstant(SpinCheat cheat)
		{
			switch (cheat)
			{
				case SpinCheat.FreeSpins:
					return 1;
				case SpinCheat.Bonus:
					return 2;
				case SpinCheat.Config:
					return 3;
				case SpinCheat.Scatter:
				case SpinCheat.None:
				case SpinCheat.RandomFreeSpins:
				default:
					return 0;
			}
		}

		/// <summary>
		/// Bonus cheat ids share the number space with spin cheats, which is why WinBonusRound is 4
		/// and not 1; every other value maps to 0.
		/// </summary>
		private static int GetCheatConstant(BonusCheat cheat)
		{
			switch (cheat)
			{
				case BonusCheat.WinBonusRound:
					return 4;
				default:
					return 0;
			}
		}

		#endregion
	}
}
