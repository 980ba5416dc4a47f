// Stand-in for the game's server, which is not rebuilt here: the plugin game calls (start game,
// spin, a bonus game's start, choice and ignore, dropping a replay bonus) on the same machines, bets
// and balance as the classic calls. The call's own fields come as JSON in client_request; bets and
// the multiplier are game features.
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

        /// <summary>A bonus game's prizes as multiples of the bet it was won with.</summary>
        private static readonly int[] BonusPrizes = { 2, 5, 10, 20, 50 };

        /// <summary>The bonus game each user has won and not played yet.</summary>
        private readonly Dictionary<User, NreBonus> _nreBonuses = new Dictionary<User, NreBonus>();

        private object NreStartGame(User user, Dictionary<string, string> f)
        {
            var machine = NreMachine(NreRequestOf(f));
            return new
            {
                linesCount = machine.LinesCount,
                reelsToSpin = machine.ReelsToSpin(),
                freeSpinsReelsToSpin = machine.ReelsToSpin(),
                lastSpinResult = NreSpinResult(user, machine, 1, machine.LinesCount, machine.View(new int[machine.Reels]), new List<Machine.WinLine>()),
                gameFeatures = Enumerable.Range(1, Machine.BetValues.Length)
                    .Select(id => new { id, value = Machine.BetValues[id - 1], levelId = 1, levelDisable = int.MaxValue, type = "BET" })
                    .Concat(new[] { new { id = MultiplierId, value = (double) MultiplierValue, levelId = 1, levelDisable = int.MaxValue, type = "MULTIPLIER" } }),
                payTable = new object[0],
                bonusGameCompleted = PendingBonus(user, machine.GameId) == null,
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
                    return StartNreBonus(user, request);
                case "BONUS_ACTION_PROCESS":
                    return ChooseNreBonus(user, request);
                case "BONUS_GAME_RESTORE_IGNORED":
                    var ignored = PendingBonus(user, request.gameSubTypeId);
                    if (ignored != null)
                        _nreBonuses.Remove(user);
                    return NreBonusAnswer(user, ignored, true);
                default:
                    throw new ServerError(GenericError, "unknown action");
            }
        }

        /// <summary>
        /// Debits bet × multiplier × lines, stops each reel at a random position on its strip and
        /// credits the line wins of the view.
        /// </summary>
        private object NreSpin(User user, NreRequest request)
        {
            var machine = NreMachine(request);
            if (request.betId < 1 || request.betId > Machine.BetValues.Length || request.betMultiplierId != MultiplierId
                || request.linesCount < 1 || request.linesCount > machine.LinesCount)
                throw new ServerError(GenericError, "bad bet");
            var betValue = Machine.BetValues[request.betId - 1] * MultiplierValue;
            var totalBet = betValue * request.linesCount;
            if (user.Balance < totalBet)
                throw new ServerError(OutOfCoins, "not enough coins");

            var view = machine.View(machine.RandomStops(_random));
            var wins = machine.Wins(view, request.linesCount, betValue);
            user.Balance += wins.Sum(w => w.amount) - totalBet;
            user.Experience += totalBet;
            return new
            {
                spinResult = NreSpinResult(user, machine, request.betId, request.linesCount, view, wins),
                userStatus = NreUserStatus(user),
                userLevel = NreUserLevel(user),
                bonusGameCompleted = PendingBonus(user, machine.GameId) == null
            };
        }

        private object StartNreBonus(User user, NreRequest request)
        {
            var bonus = PendingBonus(user, request.gameSubTypeId);
            if (bonus == null)
                throw new ServerError(BonusAlreadyPlayed, "no bonus game");
            return NreBonusAnswer(user, bonus, false);
        }

        /// <summary>The chosen prize of the shuffled prizes is credited and the bonus game ends.</summary>
        private object ChooseNreBonus(User user, NreRequest request)
        {
            var bonus = PendingBonus(user, request.gameSubTypeId);
            if (bonus == null || bonus.Id != request.bonusUniqueId)
                throw new ServerError(BonusAlreadyPlayed, "no such bonus game");
            if (request.choose < 0 || request.choose >= BonusPrizes.Length)
                throw new ServerError(GenericError, "bad choice");

            bonus.Prizes = BonusPrizes.OrderBy(p => _random.Next()).ToArray();
            bonus.Choice = request.choose;
            bonus.Win = bonus.TotalBet * bonus.Prizes[bonus.Choice];
            user.Balance += bonus.Win;
            _nreBonuses.Remove(user);
            return NreBonusAnswer(user, bonus, true);
        }

        private object DropReplayBonus(User user, Dictionary<string, string> f)
        {
            GameMachine(f);
            return NreBonusAnswer(user, null, true);
        }

        private NreBonus PendingBonus(User user, int gameId)
        {
            NreBonus bonus;
            return _nreBonuses.TryGetValue(user, out bonus) && bonus.GameId == gameId ? bonus : null;
        }

        private static object NreBonusAnswer(User user, NreBonus bonus, bool completed)
        {
            return new
            {
                bonusUniqueId = bonus?.Id ?? 0,
                totalbet = bonus?.TotalBet ?? 0,
                userSelection = bonus?.Choice ?? 0,
                values = bonus?.Prizes,
                amount = bonus?.Win ?? 0,
                totalWin = bonus?.Win ?? 0,
                bonusWinSum = bonus?.Win ?? 0,
                bonusLevel = bonus?.Prizes == null ? 0 : 1,
                bonusMaxLevel = 1,
                bonusGameCompleted = completed,
                userStatus = NreUserStatus(user),
                userLevel = NreUserLevel(user)
            };
        }

        private object NreSpinResult(User user, Machine machine, int betId, int lines, Dictionary<int, int[]> view, List<Machine.WinLine> wins)
        {
            return new
            {
                winAmount = wins.Sum(w => w.amount),
                linesCount = lines,
                bonus = PendingBonus(user, machine.GameId) != null,
                viewReels = view.OrderBy(row => row.Key).Select(row => row.Value).ToArray(),
                winLines = wins.Select(w => new { winAmount = w.amount, lineId = w.line_id, iconsCountInRow = w.icons.Length, icons = w.icons, bonus = w.is_bonus, scatter = w.is_scatter }),
                bet = new { id = betId, value = Machine.BetValues[betId - 1], levelId = 1 },
                betMultiplier = new { id = MultiplierId, value = MultiplierValue, levelId = 1 }
            };
        }

        private static object NreUserStatus(User user)
        {
            return new { balanceInCoins = user.Balance, experience = user.Experience };
        }

        private static object NreUserLevel(User user)
        {
            return new { level = user.Level, nextLevelExperience = user.NextLevelExperience, prevLevelExperience = user.PrevLevelExperience };
        }

        private Machine NreMachine(NreRequest request)
        {
            Machine machine;
            if (!_machines.TryGetValue(request.gameSubTypeId, out machine))
                throw new ServerError(GenericError, "unknown game");
            return machine;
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
            public int choose { get; set; }
            public long bonusUniqueId { get; set; }
        }

        /// <summary>A bonus game won on a machine with a total bet; a spin rule that wins one adds it to _nreBonuses.</summary>
        private class NreBonus
        {
            public readonly long Id;
            public readonly int GameId;
            public readonly double TotalBet;
            public int Choice;
            public int[] Prizes;
            public double Win;

            public NreBonus(long id, int gameId, double totalBet)
            {
                Id = id;
                GameId = gameId;
                TotalBet = totalBet;
            }
        }
    }
}
