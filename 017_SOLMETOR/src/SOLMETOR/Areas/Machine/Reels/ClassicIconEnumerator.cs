/*
 * Supplies the icon id for each reel position while reels spin. A position mapped to a win line
 * reads that reel's win tape; every other position cycles through the spun reel strip by modulo.
 * Callers set win tapes (SetInitialReels, SetWinTapes or SetWinIndex) and the spun strips
 * (SetSpinedReels) before enumerating. They then pin enumeration ids to lines with
 * SetMappedWinIndex, which may first rotate the strip depending on gap icons at the last line.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using ReelsEngine;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    public class ClassicIconEnumerator : IIconEnumerator
    {
        protected const int EmptyIconId = -1;

        protected readonly int[][] _spinedReels;
        protected readonly int[][] _winTapes;
        /// <summary>
        /// Holds, per reel and line, the enumeration id that shows the win-tape icon; uint.MaxValue
        /// marks a line that is not yet mapped.
        /// </summary>
        protected readonly uint[][] _mappedWinIndex;

        protected readonly int _reelCount;
        protected readonly int _lineCount;

		protected readonly int _gapIndex;

		private readonly bool[] _gap;
		
		public ClassicIconEnumerator(int reelCount, int lineCount, int gapIndex)
		{
			_reelCount = reelCount;
			_lineCount = lineCount;

			_winTapes = new int[_reelCount][];
			_spinedReels = new int[_reelCount][];
			_mappedWinIndex = new uint[_reelCount][];

			for (int i = 0; i < _reelCount; i++)
			{
				_winTapes[i] = new int[_lineCount];
				_mappedWinIndex[i] = new uint[_lineCount];

				for (int j = 0; j < _lineCount; j++)
				{
					_mappedWinIndex[i][j] = uint.MaxValue;
				}
			}

			_gap = new bool[_reelCount];
			_gapIndex = gapIndex;
		}

        public virtual void SetInitialReels(List<List<int>> initialReels)
        {
            for (var index = 0; index < _reelCount; index++)
            {
                // Expects at least _reelCount reels, each non-empty, because element 0 is read.
                // The list replaces the win tape, so its length is not checked against _lineCount.
                var initialReel = initialReels[index];

                _gap[index] = initialReel[0] == _gapIndex;

                _winTapes[index] = initialReel.ToArray();
            }
        }

        public virtual void SetSpinedReels(List<List<int>> spinedReels)
        {
            for (int i = 0; i < _reelCount; i++)
            {
                _spinedReels[i] = spinedReels[i].ToArray();
            }
        }

        public virtual int GetNext(int reelIndex, uint enumerationIndex)
        {
             // Finds the first line mapped to this id; -1 means the position is not pinned to a
             // win line.
             int mappedWinIndex = Array.FindIndex(_mappedWinIndex[reelIndex], arg => arg == enumerationIndex);

            if (mappedWinIndex != -1)
            {
                int iconIndex = _winTapes[reelIndex][mappedWinIndex];

                if (mappedWinIndex == 0)
                {
                    _gap[reelIndex] = iconIndex == _gapIndex;
                }

                return iconIndex;
            }

			// Unpinned positions wrap around the strip: a strip of 5 icons and id 12 gives slot 2.
			// SetSpinedReels must have run for this reel, or the strip is null.
			mappedWinIndex = (int)(enumerationIndex % _spinedReels[reelIndex].Length);

			return _spinedReels[reelIndex][mappedWinIndex];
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
            ShiftSpinedReels(reel, line, enumerationId);

            _mappedWinIndex[reel][line] = enumerationId;
        }

        protected virtual bool ShiftSpinedReels(int reel, int line, uint enumerationId)
        {
			// Reads the strip icon one enumeration before the given id, so id 7 on a strip of 5
			// reads slot 1.
			int idx = (int)((enumerationId - 1) % _spinedReels[reel].Length);
			int iconId = _spinedReels[reel][idx];

            // Only the last line is checked. When its win-tape icon and that preceding strip icon
            // are both gaps, or both not gaps, the strip rotates left by one, so the same slot now
            // holds the next icon. The return value says whether a rotation happened.
            if (line == (_lineCount - 1))
            {
                if ((_winTapes[reel][line] == _gapIndex && iconId == _gapIndex) ||
                    (_winTapes[reel][line] != _gapIndex && iconId != _gapIndex))
                {
                    _spinedReels[reel] = LeftShift(_spinedReels[reel]);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the first element to the end: [4, 7, 9] becomes [7, 9, 4].
        /// </summary>
        private static int[] LeftShift(int[] array)
        {
            return array.Skip(1).Concat(array.Take(1)).ToArray();
        }
    }
}
