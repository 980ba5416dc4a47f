// Stand-in for the game's server, which is not rebuilt here: a user's play as the server keeps it,
// the level rule (experience from the bets raises the level at thresholds, each level credits its
// reward and opens bets) and a spin on a machine with its free spins and bonus game. The ORE and
// NRE spin answers both play through User.Spin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        public const long BonusPending = 37;

        private partial class User
        {
            public string FirstName;
            public string LastName;
            public string SnId;
            public double PiggyBalance;
            public bool PiggyPopupShown;
            public long LoyaltyPoints;
            public readonly Dictionary<int, Machine.Play> Plays = new Dictionary<int, Machine.Play>();

            /// <summary>The experience at which a level ends: 250 × level × (level + 1).</summary>
            public static long LevelEnd(int level)
            {
                return 250L * level * (level + 1);
            }

            /// <summary>The coins credited on reaching a level.</summary>
            public static long LevelReward(int level)
            {
                return 1000L * level;
            }

            public long PrevLevelExperience
            {
                get { return LevelEnd(Level - 1); }
            }

            public long NextLevelExperience
            {
                get { return LevelEnd(Level); }
            }

            public double MaxBet
            {
                get { return Machine.BetValues.Where((v, i) => Machine.BetLevels[i] <= Level).Max(); }
            }

            /// <summary>Adds experience; each threshold it passes raises the level and credits the level's reward.</summary>
            public void AddExperience(double experience)
            {
                Experience += experience;
                while (Experience >= NextLevelExperience)
                {
                    Level++;
                    Balance += LevelReward(Level);
                }
            }

            public Machine.Play Play(Machine machine)
            {
                Machine.Play play;
                if (!Plays.TryGetValue(machine.GameId, out play))
                    Plays[machine.GameId] = play = new Machine.Play { Lines = machine.LinesCount };
                return play;
            }

            /// <summary>
            /// One spin: while the machine holds free spins for the user, the next one is played at
            /// the bet that won them and costs nothing; otherwise the bet is checked against the
            /// level and the balance and debited, and earns experience, loyalty points and the piggy
            /// bank's share. Line wins are credited; the machine's rule may then give free spins
            /// (not during free spins) and a bonus game.
            /// </summary>
            public SpinResult Spin(Machine machine, int betId, int lines, Random random)
            {
                var play = Play(machine);
                var free = play.FreeSpinsLeft > 0;
                if (free)
                {
                    betId = play.BetId;
                    lines = play.Lines;
                }
                else if (betId < 1 || betId > Machine.BetValues.Length || Machine.BetLevels[betId - 1] > Level || lines < 1 || lines > machine.LinesCount)
                    throw new ServerError(GenericError, "bad bet");
                var betValue = Machine.BetValues[betId - 1];
                var totalBet = betValue * lines;
                if (!free && Balance < totalBet)
                    throw new ServerError(OutOfCoins, "not enough coins");

                var view = machine.View(machine.RandomStops(random));
                var wins = machine.Wins(view, lines, betValue);
                if (free)
                {
                    play.FreeSpinsLeft--;
                }
                else
                {
                    Balance -= totalBet;
                    machine.PlayJackpot(wins, totalBet);
                    PiggyBalance = Math.Min(PiggyCap, PiggyBalance + totalBet * PiggyShare);
                    LoyaltyPoints += (long) (totalBet / 10);
                    AddExperience(totalBet);
                    play.FreeSpinsTotal = play.FreeSpinsLeft = 0;
                    play.FreeSpinsWin = 0;
                }
                var win = wins.Sum(w => w.amount);
                Balance += win;
                if (free)
                    play.FreeSpinsWin += win;

                var freeSpinsWon = free ? 0 : machine.FreeSpinsWon(view);
                if (freeSpinsWon > 0)
                    play.FreeSpinsTotal = play.FreeSpinsLeft = freeSpinsWon;
                if (machine.BonusWon(view))
                    play.Bonus = new Machine.BonusGame { Uid = random.NextInt64(1, long.MaxValue), TotalBet = totalBet, Picks = machine.BonusPicks };
                play.BetId = betId;
                play.Lines = lines;
                play.View = view;
                return new SpinResult { Play = play, BetId = betId, Lines = lines, View = view, Wins = wins, Win = win, TotalBet = free ? 0 : totalBet, FreeSpinsWon = freeSpinsWon };
            }
        }

        /// <summary>A spin by the machine's rules (User.Spin) once no bonus game is pending; its win counts in the running tournament.</summary>
        private SpinResult PlaySpin(User user, Machine machine, int betId, int lines)
        {
            if (user.Play(machine).Bonus != null)
                throw new ServerError(BonusPending, "bonus game pending");
            var spin = user.Spin(machine, betId, lines, _random);
            RecordContestScore(user, spin);
            return spin;
        }

        private class SpinResult
        {
            public Machine.Play Play;
            public int BetId;
            public int Lines;
            public Dictionary<int, int[]> View;
            public List<Machine.WinLine> Wins;
            public double Win;
            public double TotalBet;
            public int FreeSpinsWon;
        }
    }
}
