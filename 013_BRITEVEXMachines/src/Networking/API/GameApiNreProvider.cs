/*
 * Implements IGameApi over the NRE game API: each call forwards its arguments to NreGameApi,
 * awaits the reply without resuming on the captured context, and converts the NRE response into
 * the shared model through a provider looked up in MachinesProviderFactory by input and output
 * type. The multiply-win calls have no NRE path and throw NotSupportedException. The type pair
 * named in each method, such as NreSpinResponse to SpinResponseEx, decides which provider performs
 * the conversion.
 */
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common.Model;
using NreGameApi = BRITEVEX.Shared.API.NreGameApi;

namespace BRITEVEX.Machines.Networking.API
{
    using BRITEVEX.Machines.Networking.Model;
    using BRITEVEX.Shared.API.Model.Game;

    public class GameApiNreProvider : IGameApi
    {
        private readonly NreGameApi _gameApi;
        private readonly MachinesProviderFactory _providerFactory;

        public GameApiNreProvider(NreGameApi gameApi, MachinesProviderFactory providerFactory)
        {
            _gameApi = gameApi;
            _providerFactory = providerFactory;
        }

        public async Task<StartGameResponseEx> StartGame(int gameTypeId, long contestId)
        {
            // contestId is passed through here, whereas the ORE implementation sends the session
            // instead.
            var response = await _gameApi.StartGame(gameTypeId, contestId).ConfigureAwait(false);
            return Convert<NreStartGameResponse, StartGameResponseEx>(response);
        }

        public async Task<SpinResponseEx> Spin(int gameSubTypeId, int betId, double betValue, int betMultiplierId, int betMultiplierValue,
            int linesCount, double totalBet, SpinCheat cheat = SpinCheat.None, int[][] cheatLinesConfig = null)
        {
            // All bet fields and both cheat options go to the server unchanged; nothing is
            // validated at this layer.
            var response = await _gameApi.Spin(gameSubTypeId, betId, betValue, betMultiplierId, betMultiplierValue, linesCount, totalBet, cheat, cheatLinesConfig).ConfigureAwait(false);
            return Convert<NreSpinResponse, SpinResponseEx>(response);
        }

        public async Task IgnoreBonus(int gameSubTypeId) {
            await _gameApi.IgnoreBonus(gameSubTypeId).ConfigureAwait(false);
        }

        public async Task DropReplayBonus(int gameSubTypeId) {
            await _gameApi.DropReplayBonus(gameSubTypeId).ConfigureAwait(false);
        }

        public async Task<CommonResponse> StartBonusGame(int gameSubTypeId, bool isRestored, int userChoice)
        {
            // isRestored is not forwarded, as the NRE call takes only the subtype and the user
            // choice.
            var response = await _gameApi.StartBonusGame(gameSubTypeId, userChoice).ConfigureAwait(false);
            return Convert<NreBonusGameResponse, CommonResponse>(response);
        }

        public async Task<CommonResponse> BonusChoose(int gameSubTypeId, int userChoice, long bonusId, BonusCheat cheat = BonusCheat.None, string addInfo = null)
        {
            var response = await _gameApi.BonusChoose(gameSubTypeId, userChoice, bonusId, cheat, addInfo).ConfigureAwait(false);
            return Convert<NreBonusGameResponse, CommonResponse>(response);
        }

        public async Task<SpinMiniGameWinResponse> SpinMiniGameWin(int gameSubTypeId, SpinCheat cheat = SpinCheat.None, int choose = 1)
        {
            var response = await _gameApi.GetSpinMiniGameWin(gameSubTypeId, cheat, choose).ConfigureAwait(false);
            return Convert<NreSpinMiniGameWinResponse, SpinMiniGameWinResponse>(response);
        }

        /// <summary>
        /// The method is not async, so the exception is thrown to the caller at once instead of
        /// being carried in a faulted task.
        /// </summary>
        public Task<MultiplyWinResponse> MultiplyWinStart(int gameSubTypeId)
        {
            throw new System.NotSupportedException();
        }

        public Task<MultiplyWinResponse> MultiplyWinSelect(int gameSubTypeId, int userSelection)
        {
            throw new System.NotSupportedException();
        }

        public Task<MultiplyWinResponse> MultiplyWinCollect(int gameSubTypeId)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The generic arguments, not the runtime type of data, select the provider, so callers
        /// must name the exact NRE and model types.
        /// </summary>
        TOut Convert<TIn, TOut>(TIn data)
        {
            return _providerFactory.GetProvider<TIn, TOut>().ConvertObject(data);
        }
    }
}
