// Stand-in for the game's server, which is not rebuilt here: the plugin game calls (start game,
// spin, a bonus game's start, choice and ignore, dropping a replay bonus) on the same machines, bets
// and balance as the classic calls, played by the same rules (User.Spin) over the same free spins
// and pending bonus game (Machine.Play). The call's own fields come as JSON in client_request; bets
// and the multiplier are game features.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Server
    {
        public const long BonusAlreadyPlayed = 1101;
        private const int MultiplierValue = 1;

        private static readonly int MultiplierId = Machine.BetValues.Length + 1;

        private object NreStartGame(User user, Dictionary<string, string> f)
        {
            var machine = GameMachine(NreRequestOf(f).gameSubTypeId);
            var play = user.Play(machine);
            return new
            {
                linesCount = machine.LinesCount,
                reelsToSpin = machine.ReelsToSpin(),
                freeSpinsReelsToSpin = machine.ReelsToSpin(),
                lastSpinResult = NreSpinResult(play, play.BetId, play.Lines, play.View ?? machine.View(new int[machine.Reels]), new List<Machine.WinLine>(), 0, 0),
                gameFeatures = Enumerable.Range(1, Machine.BetValues.Length)
                    .Select(id => new { id, value = Machine.BetValues[id - 1], levelId = Machine.BetLevels[id - 1], levelDisable = int.MaxValue, type = "BET" })
                    .Concat(new[] { new { id = MultiplierId, value = (double) MultiplierValue, levelId = 1, levelDisable = int.MaxValue, type = "MULTIPLIER" } }),
                payTable = new object[0],
                bonusGameCompleted = play.Bonus == null,
                userStatus = NreUserStatus(user),
                userLevel = NreUserLevel(user)
            };
        }

        /// <summary>The processBetAction calls, told apart by their action.</summary>
        private object ProcessBetAction(User user, Dictionary<string, string> f)
        {
            var request = NreRequestOf(f);
            switch (Field(f, "action"))
            {
                case "SPIN":
                    return NreSpin(user, request);
                case "START_BONUS_GAME":
                    return NreBonusAnswer(user, PendingBonus(user, GameMachine(request.gameSubTypeId), BonusAlreadyPlayed).Bonus, false);
                case "BONUS_ACTION_PROCESS":
                    return ChooseNreBonus(user, request);
                case "BONUS_GAME_RESTORE_IGNORED":
                    var play = user.Play(GameMachine(request.gameSubTypeId));
                    var ignored = play.Bonus;
                    if (ignored != null)
                        PlayOut(user, play);
                    return NreBonusAnswer(user, ignored, true);
                default:
                    throw new ServerError(GenericError, "unknown action");
            }
        }

        /// <summary>
        /// Plays one spin by the machine's rules (see User.Spin) at the one multiplier; a pending
        /// bonus game must be played first.
        /// </summary>
        private object NreSpin(User user, NreRequest request)
        {
            var machine = GameMachine(request.gameSubTypeId);
            if (request.betMultiplierId != MultiplierId)
                throw new ServerError(GenericError, "bad bet");
            var spin = PlaySpin(user, machine, request.betId, request.linesCount);
            return new
            {
                spinResult = NreSpinResult(spin.Play, spin.BetId, spin.Lines, spin.View, spin.Wins, spin.Win, spin.FreeSpinsWon),
                userStatus = NreUserStatus(user),
                userLevel = NreUserLevel(user),
                bonusGameCompleted = spin.Play.Bonus == null
            };
        }

        /// <summary>A pick of the pending bonus game's wheel; the last pick credits its total and closes it.</summary>
        private object ChooseNreBonus(User user, NreRequest request)
        {
            var play = PendingBonus(user, GameMachine(request.gameSubTypeId), BonusAlreadyPlayed);
            var bonus = play.Bonus;
            if (bonus.Uid != request.bonusUniqueId)
                throw new ServerError(BonusAlreadyPlayed, "no such bonus game");
            bonus.Pick(_random);
            CloseIfPlayed(user, play);
            return NreBonusAnswer(user, bonus, play.Bonus == null);
        }

        private object DropReplayBonus(User user, Dictionary<string, string> f)
        {
            GameMachine(f);
            return NreBonusAnswer(user, null, true);
        }

        /// <summary>The bonus game's wheel (icons: the sectors' multiples, values: their prizes), the last sector stopped on and the picks so far.</summary>
        private static object NreBonusAnswer(User user, Machine.BonusGame bonus, bool completed)
        {
            var sectors = bonus?.Sectors ?? new List<int>();
            return new
            {
                bonusUniqueId = bonus?.Uid ?? 0,
                totalbet = bonus?.TotalBet ?? 0,
                icons = Machine.BonusWheel,
                values = Machine.BonusWheel.Select(m => (int) (m * (bonus?.TotalBet ?? 0))).ToArray(),
                userSelection = sectors.LastOrDefault(),
                amount = sectors.Count == 0 ? 0 : Machine.BonusWheel[sectors.Last()] * bonus.TotalBet,
                totalWin = bonus?.Win ?? 0,
                bonusWinSum = bonus?.Win ?? 0,
                bonusLevel = sectors.Count,
                bonusRound = sectors.Count,
                bonusMaxLevel = bonus?.Picks ?? 0,
                bonusStateInt = completed ? BonusClosed : BonusOpen,
                bonusGameCompleted = completed,
                userStatus = NreUserStatus(user),
                userLevel = NreUserLevel(user)
            };
        }

        /// <summary>The machine's scatter gives free spins: a spin that wins them is their start.</summary>
        private static object NreSpinResult(Machine.Play play, int betId, int lines, Dictionary<int, int[]> view, List<Machine.WinLine> wins, double win, int freeSpinsWon)
        {
            return new
            {
                winAmount = win,
                linesCount = lines,
                bonus = play.Bonus != null,
                scatter = freeSpinsWon > 0,
                scatterType = "FREE_SPINS",
                freeSpins = play.FreeSpinsLeft,
                totalFreeSpins = play.FreeSpinsTotal,
                freeSpinsAmount = play.FreeSpinsWin,
                viewReels = view.OrderBy(row => row.Key).Select(row => row.Value).ToArray(),
                winLines = wins.Select(w => new { winAmount = w.amount, lineId = w.line_id, iconsCountInRow = w.icons.Length, icons = w.icons, bonus = w.is_bonus, scatter = w.is_scatter }),
                bet = new { id = betId, value = Machine.BetValues[betId - 1], levelId = Machine.BetLevels[betId - 1] },
                betMultiplier = new { id = MultiplierId, value = MultiplierValue, levelId = 1 }
            };
        }

        private static object NreUserStatus(User user)
        {
            return new { balanceInCoins = user.Balance, experience = user.Experience, piggyBankBalance = user.PiggyBalance };
        }

        private static object NreUserLevel(User user)
        {
            return new { level = user.Level, nextLevelExperience = user.NextLevelExperience, prevLevelExperience = user.PrevLevelExperience };
        }

        private static NreRequest NreRequestOf(Dictionary<string, string> f)
        {
            return JsonConvert.DeserializeObject<NreRequest>(Field(f, "client_request") ?? "{}") ?? new NreRequest();
        }

        /// <summary>The fields of a client_request this server reads.</summary>
        private class NreRequest
        {
            public int gameSubTypeId { get; set; }
            public int betId { get; set; }
            public int betMultiplierId { get; set; }
            public int linesCount { get; set; }
            public long bonusUniqueId { get; set; }
        }
    }
}
