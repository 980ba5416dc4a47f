using System;
using System.Collections.Generic;
using System.Linq;

namespace ReelsEngine
{
    /// <summary>
    /// Icons come from the win tape for enumeration ids mapped to a line and otherwise from the
    /// spun strip, wrapped by its length. The initial reels are the first win tapes.
    /// </summary>
    public class DefaultIconEnumerator : IIconEnumerator
    {
        protected readonly int _reelCount;
        protected readonly int _lineCount;
        protected readonly int[][] _winTapes;
        protected readonly uint[][] _mappedWinIndex;
        protected int[][] _spinedReels;

        public DefaultIconEnumerator(int reelCount, int lineCount)
        {
            _reelCount = reelCount;
            _lineCount = lineCount;
            _winTapes = new int[reelCount][];
            _mappedWinIndex = new uint[reelCount][];
            for (var reel = 0; reel < reelCount; reel++)
            {
                _winTapes[reel] = new int[lineCount];
                _mappedWinIndex[reel] = Enumerable.Repeat(uint.MaxValue, lineCount).ToArray();
            }
        }

        public virtual void SetInitialReels(List<List<int>> initialReels)
        {
            for (var reel = 0; reel < _reelCount; reel++)
            {
                _winTapes[reel] = initialReels[reel].ToArray();
            }
        }

        public virtual void SetSpinedReels(List<List<int>> spinedReels)
        {
            _spinedReels = spinedReels.Select(reel => reel.ToArray()).ToArray();
        }

        public virtual int GetNext(int reelIndex, uint enumerationIndex)
        {
            var line = Array.IndexOf(_mappedWinIndex[reelIndex], enumerationIndex);
            if (line != -1)
            {
                return _winTapes[reelIndex][line];
            }

            var strip = _spinedReels[reelIndex];
            return strip[(int)(enumerationIndex % strip.Length)];
        }

        public int GetInitial(int reelIndex, uint enumerationIndex)
        {
            return GetNext(reelIndex, enumerationIndex);
        }

        public virtual void SetWinTapes(int reel, IEnumerable<int> tapes)
        {
            _winTapes[reel] = tapes.ToArray();
        }

        public void SetWinIndex(int reel, int line, int winIndex)
        {
            _winTapes[reel][line] = winIndex;
        }

        public virtual void SetMappedWinIndex(int reel, int line, uint enumerationId)
        {
            _mappedWinIndex[reel][line] = enumerationId;
        }
    }
}
