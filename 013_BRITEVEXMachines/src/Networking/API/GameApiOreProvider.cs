/*
 * Implements IGameApi over the ORE game API, attaching the current GameSession.Session to each
 * server call that is made and converting every ORE response into the shared model through
 * providers from MachinesProviderFactory. Several IGameApi parameters have no ORE counterpart and
 * are dropped or re-encoded before the call. Unlike the NRE implementation, this one supports the
 * multiply-win methods, which map onto the Don start, next and collect calls.
 */
using System.Threading.Tasks;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common.Model;
using OreGameApi = BRITEVEX.Shared.API.GameApi;
using BRITEVEX.Machines.Networking.Providers;

namespace BRITEVEX.Machines.Networking.API
{
    using BRITEVEX.Shared.API.Model.Game;

    public class GameApiOreProvider : IGameApi
    {
        /// <summary>
        /// ORE client; each call that is made also receives the session from _gameSession.
        /// </summary>
        private readonly OreGameApi _gameApi;
        private readonly MachinesProviderFactory _providerFactory;
        /// <summary>
        /// Read on every call, so a session replaced after construction is picked up by later
        /// calls.
        /// </summary>
        private readonly GameSession _gameSession;

        public GameApiOreProvider(OreGameApi gameApi, MachinesProviderFactory providerFactory, GameSession gameSession)
        {
            _gameApi = gameApi;
            _providerFactory = providerFactory;
            _gameSession = gameSession;
        }

        public async Task<StartGameResponseEx> StartGame(int gameTypeId, long contestId)
        {
            // contestId is ignored; the session goes in its place.
            var response = await _gameApi.StartGame(gameTypeId, _gameSession.Session).ConfigureAwait(false);
            return Convert<StartGameResponse, StartGameResponseEx>(response);
        }

        public async Task<SpinResponseEx> Spin(int gameSubTypeId, int betId, double betValue, int betMultiplierId, int betMultiplierValue, int linesCount, double totalBet,
            SpinCheat cheat = SpinCheat.None, int[][] cheatLinesConfig = null)
        {
            // Only subtype, line count, bet id, session and cheat are sent, with linesCount before
            // betId; betValue, the multiplier fields, totalBet and cheatLinesConfig are dropped.
            var response = await _gameApi.Spin(gameSubTypeId, linesCount, betId, _gameSession.Session, cheat).ConfigureAwait(false);
            return Convert<SpinResponse, SpinResponseEx>(response);
        }

        public async Task IgnoreBonus(int gameSubTypeId)
        {
            await _gameApi.IgnoreBonus(gameSubTypeId, _gameSession.Session).ConfigureAwait(false);
        }

        public async Task DropReplayBonus(int gameSubTypeId)
        {
        }

        public async Task<CommonResponse> StartBonusGame(int gameSubTypeId, bool isRestored, int userChoice)
        {
            // The restore flag is sent as the string "true" when restoring and an empty string
            // otherwise; userChoice is not sent.
            var response = await _gameApi.StartBonusGame(gameSubTypeId, isRestored ? "true" : "", _gameSession.Session).ConfigureAwait(false);
            return Convert<BonusGameResponse, CommonResponse>(response);
        }

        public async Task<CommonResponse> BonusChoose(int gameSubTypeId, int userChoice, long bonusId, BonusCheat cheat = BonusCheat.None, string addInfo = null)
        {
            // The session is inserted ahead of cheat and addInfo, which are forwarded as given.
            var response = await _gameApi.BonusChoose(gameSubTypeId, userChoice, bonusId, _gameSession.Session, cheat, addInfo).ConfigureAwait(false);
            return Convert<BonusGameResponse, CommonResponse>(response);
        }

        public async Task<SpinMiniGameWinResponse> SpinMiniGameWin(int gameSubTypeId, SpinCheat cheat = SpinCheat.None, int choose = 1)
        {
            // The cheat argument is not forwarded; only the subtype, session and choose reach the
            // server.
            var response = await _gameApi.SpinMiniGameWin(gameSubTypeId, _gameSession.Session, choose).ConfigureAwait(false);
            return Convert<OreSpinMiniGameWinResponse, SpinMiniGameWinResponse>(response);
        }

        public async Task<MultiplyWinResponse> MultiplyWinStart(int gameSubTypeId)
        {
            // Multiply-win start maps to DonStart and is converted from DonStartResponse into
            // MultiplyWinResponse.
            var response = await _gameApi.DonStart(gameSubTypeId, _gameSession.Session).ConfigureAwait(false);
            return Convert<DonStartResponse, MultiplyWinResponse>(response);
        }

        public async Task<MultiplyWinResponse> MultiplyWinSelect(int gameSubTypeId, int userSelection)
        {
            // userSelection is passed through to DonNext, with a fixed 0 as its last argument.
            var response = await _gameApi.DonNext(gameSubTypeId, _gameSession.Session, userSelection, 0).ConfigureAwait(false);
            return Convert<DonNextResponse, MultiplyWinResponse>(response);
        }

        public async Task<MultiplyWinResponse> MultiplyWinCollect(int gameSubTypeId)
        {
            var response = await _gameApi.DonCollect(gameSubTypeId, _gameSession.Session).ConfigureAwait(false);
            return Convert<DonCollectResponse, MultiplyWinResponse>(response);
        }

        /// <summary>
        /// Same lookup as the NRE implementation: the stated ORE and model types choose the
        /// provider.
        /// </summary>
        TOut Convert<TIn, TOut>(TIn data)
        {
            return _providerFactory.GetProvider<TIn, TOut>().ConvertObject(data);
        }
    }
}
