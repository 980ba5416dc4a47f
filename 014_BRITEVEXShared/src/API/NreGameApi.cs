/*
 * Builds game requests for starting a game, spinning, mini-game wins and bonus actions. Each one
 * is a DTO serialized to JSON and placed in client_request of an envelope that also carries the
 * ids of the shared GameSession. Every call goes through the inherited MakeRequest with silent
 * retry off, so NoResponseException is not retried, but ApiBase still processes an
 * ApiResponseException. Private helpers turn enum arguments into the server's string constants,
 * and GetCheatValue encodes a cheat line layout as text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.API
{
    public class NreGameApi : ApiBase
    {
        private readonly GameSession _gameSession;

        public NreGameApi(ApiRequestManager apiRequestManager, GameSession gameSession) : base(apiRequestManager)
        {
            _gameSession = gameSession;
        }

        /// <summary>
        /// The gameTypeId argument is sent as gameSubTypeId, while the DTO's own gameTypeId is
        /// always 0. isTest and guest are always true. The envelope sets each id in both snake_case
        /// and camelCase form.
        /// </summary>
        public async Task<NreStartGameResponse> StartGame(int gameTypeId, long contestId)
        {
            var dto = new NreStartGameRequestObject
            {
                gameTypeId = 0,
                gameSubTypeId = gameTypeId,
                contestInstanceID = contestId,
                sessionInfo = new SessionInfo(_gameSession.Session),
                cmd = "startGame",
                isTest = true,
                guest = true
            };

            // The lambda serializes the same dto on every attempt, since the dto is built once
            // above. The session ids in the envelope are read from _gameSession at the time of
            // each attempt.
            return await MakeRequest<NreStartGameResponse>(StartGameRpc, () => new ProcessBetActionRequest
            {
                cmd = dto.cmd,
                client_request = JsonConvert.SerializeObject(dto),
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                userSnId = _gameSession.Session.UserSnId,
                user_sn_id = _gameSession.Session.UserSnId
            }, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends to the processBetAction address with contestInstanceID -1 and no bonus id. The
        /// envelope carries only session_id, user_id and action, without the camelCase copies.
        /// </summary>
        public async Task<NreSpinMiniGameWinResponse> GetSpinMiniGameWin(int gameSubTypeId, SpinCheat cheat=SpinCheat.None, int choose=1)
        {
            var dto = new NreGetSpinMiniGameWinRequestObject
            {
                gameTypeId = 0,
                gameSubTypeId = gameSubTypeId,
                sessionInfo = new SessionInfo(_gameSession.Session),
                action = "GET_SPIN_MINI_GAME_WIN",
                cheat = GetCheatConstant(cheat),
                contestInstanceID = -1,
                choose = choose,
                bonusUniqueId = null,
                additionalParams = null
            };

            return await MakeRequest<NreSpinMiniGameWinResponse>(ProcessBetRpc, () => new ProcessBetActionRequest
            {                
               client_request = JsonConvert.SerializeObject(dto),
               session_id = _gameSession.Session.SessionId,
               user_id = _gameSession.Session.UserId,
               action = "GET_SPIN_MINI_GAME_WIN"
            }, false).ConfigureAwait(false);
        }

        /// <summary>
        /// totalBet is sent as given, not computed here from betValue, the multiplier or
        /// linesCount. cheatLinesConfig reaches the server only through cheatValue.
        /// </summary>
        public async Task<NreSpinResponse> Spin(int gameSubTypeId, int betId, double betValue, int betMultiplierId, int betMultiplierValue, int linesCount, double totalBet, SpinCheat cheat = SpinCheat.None, int[][] cheatLinesConfig = null)
        {
            var dto = new NreSpinRequestObject
            {
                gameTypeId = 0,
                gameSubTypeId = gameSubTypeId,
                sessionInfo = new SessionInfo(_gameSession.Session),
                action = "SPIN",
                betId = betId,
                betMultiplierId = betMultiplierId,
                betValue = betValue,
                betMultiplierValue = betMultiplierValue,
                totalBet = totalBet,
                cheat = GetCheatConstant(cheat),
                cheatValue = GetCheatValue(cheatLinesConfig),
                linesCount = linesCount
            };

            return await MakeRequest<NreSpinResponse>(ProcessBetRpc, () => new ProcessBetActionRequest
            {
                client_request = JsonConvert.SerializeObject(dto),
                session_id = _gameSession.Session.SessionId,
                sessionId = _gameSession.Session.SessionId,
                user_id = _gameSession.Session.UserId,
                userId = _gameSession.Session.UserId,
                user_sn_id = _gameSession.Session.UserSnId,
                userSnId = _gameSession.Session.UserSnId,
                action = "SPIN",
                cmd = "processBetAction"
            }, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends BONUS_GAME_RESTORE_IGNORED through ProcessBonusAction with choice 0 and bonus id
        /// 0.
        /// </summary>
        public Task<NreBonusGameResponse> IgnoreBonus(int gameSubTypeId)
        {
            return ProcessBonusAction(
                BonusAction.CancelBonusRestore,
                gameSubTypeId, 0, 0
            );
        }
        
        /// <summary>
        /// Uses a separate DropReplayBonusGameRequest sent to GameApi.GameRpc instead of the
        /// processBetAction envelope, with the sub type id as game_id.
        /// </summary>
        public async Task<NreBonusGameResponse> DropReplayBonus(int gameSubTypeId)
        {
            return await MakeRequest<NreBonusGameResponse>(GameApi.GameRpc, () => new DropReplayBonusGameRequest
            {
                session_id = _gameSession.Session.SessionId,
                user_id = _gameSession.Session.UserId,
                game_id = gameSubTypeId
            }, false).ConfigureAwait(false);

        }
        /// <summary>
        /// Starts with bonus id 0, so no bonus instance is named yet.
        /// </summary>
        public Task<NreBonusGameResponse> StartBonusGame(int gameSubTypeId, int userChoice=0)
        {
            return ProcessBonusAction(
                BonusAction.BonusGameStart,
                gameSubTypeId, userChoice, 0
            );
        }
        public Task<NreBonusGameResponse> BonusChoose(int gameSubTypeId, int userChoice, long bonusId, BonusCheat cheat=BonusCheat.None, string addInfo=null)
        {
            return ProcessBonusAction(
                BonusAction.BonusGameChoose,
                gameSubTypeId, userChoice, bonusId,
                cheat, 
                addInfo);
        }

        /// <summary>
        /// Shared by the bonus methods. The action constant is looked up first, so an unsupported
        /// BonusAction throws NotSupportedException before any request is sent.
        /// </summary>
        private async Task<NreBonusGameResponse> ProcessBonusAction(BonusAction action, int gameSubTypeId, int userChoice, long bonusId,
            BonusCheat cheat = BonusCheat.None, string addInfo = null)
        {
            var bonusAction = GetBonusActionConstant(action);
            var dto = new NreBonusGameActionRequestObject
            {
                gameTypeId = 0,
                gameSubTypeId = gameSubTypeId,
                sessionInfo = new SessionInfo(_gameSession.Session),
                action = bonusAction,
                cheat = GetCheatConstant(cheat),
                choose = userChoice,
                bonusUniqueId = bonusId
            };

            // additionalParams is set only for a non-empty addInfo; otherwise it is left
            // unassigned.
            if (!String.IsNullOrEmpty(addInfo))
            {
                dto.additionalParams = addInfo;
            }

            return await MakeRequest<NreBonusGameResponse>(ProcessBetRpc, () => new ProcessBetActionRequest
            {
                client_request = JsonConvert.SerializeObject(dto),
                session_id = _gameSession.Session.SessionId,
                user_id = _gameSession.Session.UserId,
                action = bonusAction
            }, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Example: {{1,2},{3}} gives "{1,2};{3}". Each row is joined with commas and wrapped in
        /// braces, where the doubled braces are literal ones, and the rows are then joined with
        /// semicolons. Null gives null, an empty array gives an empty string, and a null row makes
        /// string.Join throw.
        /// </summary>
        private string GetCheatValue(int[][] linesConfig)
        {
            if (linesConfig == null)
            {
                return null;
            }
            return
                string.Join(";",
                    linesConfig.Select(arr => $"{{{string.Join(",", arr)}}}"));
        }

        /// <summary>
        /// Values not listed here map to null, whereas SpinCheat.None sends "NO_CHEAT".
        /// </summary>
        private static string GetCheatConstant(SpinCheat cheat)
        {
            switch (cheat)
            {
                case SpinCheat.None:                return "NO_CHEAT";
                case SpinCheat.RandomFreeSpins:     return "CHEAT_RANDOM_FREE_SPINS";
                case SpinCheat.Scatter:             return "CHEAT_SCATTER";
                case SpinCheat.Config:              return "CHEAT_CONFIG";
                case SpinCheat.FreeSpins:           return "CHEAT_FREE_SPINS";
                case SpinCheat.Bonus:               return "CHEAT_BONUS";
                default:                            return null;
            }
        }

        /// <summary>
        /// Only WinBonusRound has a constant. BonusCheat.None and any other value send null rather
        /// than "NO_CHEAT".
        /// </summary>
        private static string GetCheatConstant(BonusCheat cheat)
        {
            return cheat == BonusCheat.WinBonusRound 
                ? "CHEAT_WIN_BONUS_ROUND" 
                : null;
        }

        private static string GetBonusActionConstant(BonusAction action)
        {
            switch (action)
            {
                case BonusAction.BonusGameStart:        return "START_BONUS_GAME";
                case BonusAction.BonusGameChoose:       return "BONUS_ACTION_PROCESS";

                case BonusAction.CancelBonusRestore:    return "BONUS_GAME_RESTORE_IGNORED";

                default:                                throw new NotSupportedException();
            }            
        }

        /// <summary>
        /// Both addresses are on ServerCommunicator.Main. Spin, GetSpinMiniGameWin and the bonus
        /// actions all use ProcessBetRpc and are told apart by the action value.
        /// </summary>
        static readonly RpcAddress StartGameRpc = new RpcAddress(ServerCommunicator.Main, "json/plugin/startGame");
        static readonly RpcAddress ProcessBetRpc = new RpcAddress(ServerCommunicator.Main, "json/plugin/processBetAction");        
    }
}
