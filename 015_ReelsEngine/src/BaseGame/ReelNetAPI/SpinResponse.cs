/*
 * Plain data classes for one spin result: the visible reel grid, winning lines, free-spin status
 * and the bonus and scatter flags that the transitions test.
 */
using System.Collections.Generic;

namespace ReelsEngine.BaseGame.ReelNetAPI
{
    public class Line
    {
        public int LineIndex;
        public List<int> IconsIndexes;
        public double WinAmount;
        public double WinMultiplier;
    }

    public class FreeSpin
    {
        public bool IsBegin;
        public bool IsGift;
        public int Count;
    }

    public class SpinResponse
    {
        public List<List<int>> ViewReels;
        public List<Line> WinLines;
        /// <summary>
        /// Transitions read FreeSpins.Count and its flags without a null check, so this must always
        /// be set.
        /// </summary>
        public FreeSpin FreeSpins;
        public bool IsBonus;
        public bool IsScatter;
    }
}
