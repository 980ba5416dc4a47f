/*
 * Supplies the reel icon enumerator and the initial and spun reel layouts, both converted with
 * ToReelLine. Initial reels are also padded with gaps using the same InsertGaps call as spin
 * responses. Spun reels are only converted.
 */
using System.Collections.Generic;
using ReelsEngine;
using SOLMETOR.Areas.Machine.Reels;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicIconEnumeratorComponent : IconEnumeratorComponent
    {
        protected override IIconEnumerator CreateIconEnumerator()
        {
            // The enumerator is built from the reel count, the line count and the gap index in
            // Params.
            return new ClassicIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex);
        }

        protected int[] GetExcludedIconsForReel(int reel)
        {
            return Params.ExcludedIcons[reel];
        }
        protected override List<List<int>> GetInitialReels()
        {
            // The layout is converted first, so the expansion below treats each list entry as one
            // reel with index i.
            var initialReels = base.GetInitialReels().ToReelLine();
            ExpandInitialReels(initialReels);
            return initialReels;
        }
        protected virtual void ExpandInitialReels(List<List<int>> initialReels)
        {
            for (int i = 0; i < initialReels.Count; i++)
            {
                // Gap insertion is on only when GapIndex is 0 or more, matching the spin-response
                // expansion.
                initialReels[i] = initialReels[i].InsertGaps(Params.GapIndex, Params.IconCount, Params.CanRoundBonus(i), Params.BonusIcons, GetExcludedIconsForReel(i), Params.GapIndex > -1);
            }
        }
        protected override List<List<int>> GetSpinedReels()
        {
            return base.GetSpinedReels().ToReelLine();
        }
    }
}
