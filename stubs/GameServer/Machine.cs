// Stand-in for the game's server, which is not rebuilt here: one slot machine as the server keeps
// it, with fixed reel strips, the bets it offers and the line pays of a spin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class Machine
    {
        public const int Rows = 3;
        private const int StripLength = 30;

        /// <summary>Line pay as a multiple of the bet, by the count of equal icons from the left.</summary>
        private static readonly Dictionary<int, int> Pays = new Dictionary<int, int> { { 3, 5 }, { 4, 20 }, { 5, 100 } };

        public static readonly double[] BetValues = { 1, 2, 5, 10, 20, 50, 100 };

        public readonly int GameId;
        public readonly int Reels;
        public readonly int[][] Strips;

        public Machine(int gameId, int reels, int iconCount, int gapIndex)
        {
            GameId = gameId;
            Reels = reels;
            var icons = Enumerable.Range(0, iconCount).Where(i => i != gapIndex).ToArray();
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
                        icons = Enumerable.Range(0, count).Select(reel => row * Reels + reel).ToArray()
                    });
                }
            }
            return wins;
        }

        public class WinLine
        {
            public int line_id;
            public double amount;
            public bool is_bonus;
            public bool is_scatter;
            public int[] icons;
        }
    }
}
