/*
 * Wraps the classic icon enumerator so that bonus icons (ids 0 and 9) do not appear near a reel's
 * landed bonus icon. When isDimmedIcons is set, it also shifts non-empty ids 0 to 9 up by 10.
 * SetMappedWinIndex records where a bonus icon sits on each reel's win tape, and GetNext checks
 * against that record.
 */
using System;
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseIconEnumerator : ClassicIconEnumerator
	{
		private static readonly Random Randomize = new Random();
		private int[] _bonusEnumerators;

		const int BonusIconId = 0;
		const int FreeSpinsBonusIconId = 9;
		public bool isDimmedIcons { get; set; }

		public SterlingRoseIconEnumerator(int reelCount, int lineCount, int gapIndex)
            : base(reelCount, lineCount, gapIndex)
        {
			isDimmedIcons = false;
			_bonusEnumerators = new int[reelCount];
	        for (int i = 0; i < reelCount; i++)
	        {
				_bonusEnumerators[i] = -1;
	        }
		}

        public override int GetNext(int reelIndex, uint enumerationIndex)
        {
            var icon = base.GetNext(reelIndex, enumerationIndex);

            if ( icon == BonusIconId || icon == FreeSpinsBonusIconId )
            {
                // A bonus icon one to four indices from the recorded one becomes a random id from
                // 1 to 6. While nothing is recorded (-1), indices 0 to 3 fall inside that window.
                if (Math.Abs(enumerationIndex - _bonusEnumerators[reelIndex]) < 5 && enumerationIndex != _bonusEnumerators[reelIndex])
                {
                    icon = Randomize.Next(1, 7);

                }
            }

			if(isDimmedIcons && icon != EmptyIconId && icon < FreeSpinsBonusIconId + 1)
				icon += FreeSpinsBonusIconId + 1;
	        return icon;
        }


		public bool isSynchronized(int reel, int line, uint enumerationId)
		{
			var veilIcon = _winTapes[reel][line];
			var animIcon = GetNext(reel, enumerationId);
			// True when the win-tape icon and the enumerated icon are both empty or both
			// non-empty.
			return (veilIcon != EmptyIconId && animIcon != EmptyIconId) ||
					(veilIcon == EmptyIconId && animIcon == EmptyIconId);
		}

	    public override void SetMappedWinIndex(int reel, int line, uint enumerationId)
	    {
			base.SetMappedWinIndex(reel, line, enumerationId);

			var icon = _winTapes[reel][line];
		    if (icon == BonusIconId || icon == FreeSpinsBonusIconId)
		    {
			    _bonusEnumerators[reel] = (int) enumerationId;
		    }
	    }
	}
}
