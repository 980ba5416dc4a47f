// Stand-in for the game's server, which is not rebuilt here: one slot machine as the server keeps
// it, with fixed reel strips, the bets it offers and the level each opens at, the line pays of a
// spin, the rule that gives free spins and a bonus game on the stopped reels, the bonus game's
// wheel and the machine's progressive jackpot.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer
{
    public class Machine
    {
        public const int Rows = 3;
        private const int StripLength = 30;

        /// <summary>Line pay as a multiple of the bet, by the count of equal icons from the left.</summary>
        private static readonly Dictionary<int, int> Pays = new Dictionary<int, int> { { 3, 5 }, { 4, 20 }, { 5, 100 } };

        public static readonly double[] BetValues = { 1, 2, 5, 10, 20, 50, 100 };

        /// <summary>The level at which each bet opens.</summary>
        public static readonly int[] BetLevels = { 1, 1, 1, 2, 3, 4, 5 };

        /// <summary>The bonus game's wheel: each sector pays its multiple of the bonus's total bet.</summary>
        public static readonly int[] BonusWheel = { 2, 3, 5, 10, 20, 50 };

        public const double JackpotSeed = 10000;
        public const int JackpotMultiplier = 50;
        private const double JackpotShare = 0.01;

        public readonly int GameId;
        public readonly int Reels;
        public readonly int[][] Strips;

        /// <summary>The icon that gives free spins and the one that gives the bonus game; -1 for none.</summary>
        public readonly int ScatterIcon;
        public readonly int BonusIcon;

        /// <summary>The bonus game's picks; the jackpot is a full line of the top icon.</summary>
        public readonly int BonusPicks;
        public readonly int JackpotIcon;

        public double JackpotPrize = JackpotSeed;
        public bool JackpotWon;

        public Machine(int gameId, int reels, int iconCount, int gapIndex, int scatterIcon = -1, int bonusIcon = -1, int bonusPicks = 0)
        {
            GameId = gameId;
            Reels = reels;
            ScatterIcon = scatterIcon;
            BonusIcon = bonusIcon;
            BonusPicks = bonusPicks;
            var icons = Enumerable.Range(0, iconCount).Where(i => i != gapIndex).ToArray();
            JackpotIcon = icons.Max();
            Strips = new int[reels][];
            for (int reel = 0; reel < reels; reel++)
            {
                var random = new Random(gameId * 31 + reel);
                Strips[reel] = Enumerable.Range(0, StripLength).Select(_ => icons[random.Next(icons.Length)]).ToArray();
            }
        }

        public int LinesCount
        {
            get { return Rows; }
        }

        /// <summary>The strips as the client reads reels_to_spin: one entry per strip position, one icon per reel.</summary>
        public int[][] ReelsToSpin()
        {
            return Enumerable.Range(0, StripLength).Select(k => Strips.Select(s => s[k]).ToArray()).ToArray();
        }

        /// <summary>The visible window for the given stops, keyed by row, one icon per reel.</summary>
        public Dictionary<int, int[]> View(int[] stops)
        {
            return Enumerable.Range(0, Rows).ToDictionary(row => row,
                row => Enumerable.Range(0, Reels).Select(reel => Strips[reel][(stops[reel] + row) % StripLength]).ToArray());
        }

        public int[] RandomStops(Random random)
        {
            return Strips.Select(s => random.Next(s.Length)).ToArray();
        }

        /// <summary>
        /// Each played line is one row (line id = row + 1); it pays when three or more equal icons
        /// stand together from the left. Icon positions are row * Reels + reel.
        /// </summary>
        public List<WinLine> Wins(Dictionary<int, int[]> view, int linesCount, double betValue)
        {
            var wins = new List<WinLine>();
            for (int row = 0; row < Math.Min(linesCount, Rows); row++)
            {
                var icons = view[row];
                int count = 1;
                while (count < icons.Length && icons[count] == icons[0])
                    count++;
                if (Pays.ContainsKey(count))
                {
                    wins.Add(new WinLine
                    {
                        line_id = row + 1,
                        amount = betValue * Pays[count],
                        Icon = icons[0],
                        icons = Enumerable.Range(0, count).Select(reel => row * Reels + reel).ToArray()
                    });
                }
            }
            return wins;
        }

        /// <summary>The number of reels on which the icon stands anywhere in the window.</summary>
        public int ReelsWith(Dictionary<int, int[]> view, int icon)
        {
            return icon < 0 ? 0 : Enumerable.Range(0, Reels).Count(reel => view.Values.Any(row => row[reel] == icon));
        }

        /// <summary>The scatter icon on three reels or more gives five free spins a reel less one.</summary>
        public int FreeSpinsWon(Dictionary<int, int[]> view)
        {
            var reels = ReelsWith(view, ScatterIcon);
            return reels >= 3 ? 5 * (reels - 1) : 0;
        }

        /// <summary>The bonus icon on three reels or more starts the bonus game.</summary>
        public bool BonusWon(Dictionary<int, int[]> view)
        {
            return BonusPicks > 0 && ReelsWith(view, BonusIcon) >= 3;
        }

        /// <summary>The total bet at which a full line of the jackpot icon wins the jackpot.</summary>
        public double JackpotTotalBet
        {
            get { return BetValues[2] * LinesCount; }
        }

        /// <summary>
        /// A paid spin adds its share to the jackpot; a full line of the jackpot icon at the
        /// jackpot's total bet or more pays the jackpot with its multiple of the bet instead of
        /// the line pay, and the jackpot starts again from its seed.
        /// </summary>
        public void PlayJackpot(List<WinLine> wins, double totalBet)
        {
            JackpotPrize += totalBet * JackpotShare;
            var line = wins.FirstOrDefault(w => w.icons.Length == Reels && w.Icon == JackpotIcon);
            if (line == null || totalBet < JackpotTotalBet)
                return;
            line.amount = JackpotPrize + JackpotMultiplier * totalBet;
            JackpotPrize = JackpotSeed;
            JackpotWon = true;
        }

        public object JackpotDto()
        {
            return new { id = 1, won = JackpotWon, prize = JackpotPrize, iconCount = Reels, combinationMultiplier = JackpotMultiplier, maxTotalBet = JackpotTotalBet };
        }

        /// <summary>What the machine holds for one user: the last bet and view, free spins, a bonus game.</summary>
        public class Play
        {
            public int BetId = 1;
            public int Lines;
            public Dictionary<int, int[]> View;
            public int FreeSpinsLeft;
            public int FreeSpinsTotal;
            public double FreeSpinsWin;
            public BonusGame Bonus;
        }

        /// <summary>
        /// A bonus game of a number of picks: each pick stops the wheel on a sector and wins its
        /// multiple of the total bet the bonus was won with.
        /// </summary>
        public class BonusGame
        {
            public long Uid;
            public double TotalBet;
            public int Picks;
            public double Win;
            public readonly List<int> Sectors = new List<int>();

            public int PicksLeft
            {
                get { return Picks - Sectors.Count; }
            }

            public void Pick(Random random)
            {
                var sector = random.Next(BonusWheel.Length);
                Sectors.Add(sector);
                Win += TotalBet * BonusWheel[sector];
            }
        }

        public class WinLine
        {
            public int line_id;
            public double amount;
            public bool is_bonus;
            public bool is_scatter;
            public int[] icons;

            [JsonIgnore]
            public int Icon;
        }
    }
}
