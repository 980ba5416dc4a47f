/*
 * Lays out the reels for this slot game and supplies a classic icon enumerator built from the
 * configured reels, lines and gap index. Initial reels are reshaped into a reel line and adjusted
 * reel by reel. Spun reels from the base class are only reshaped in the same way.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1000
{
    class DoubleJewelsIconEnumeratorComponent : IconEnumeratorComponent
    {
        protected override ReelsEngine.IIconEnumerator CreateIconEnumerator() {
            return new ClassicIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex);
        }

        protected override List<List<int>> GetInitialReels() {
            var reelLine = base.GetInitialReels().ToReelLine();
            for (var i = 0; i < reelLine.Count; i++) {
                var prevReel = reelLine[i];
                // Only the first occurrence of the first configured bonus icon is looked up. A
                // reel without it skips the replacement.
                var bonusIndex = prevReel.IndexOf(Params.BonusIcons[0]);
                if (bonusIndex != -1) {
                    // That single bonus position gets a random replacement, passing 7 to
                    // ReplaceWithRandom.
                    reelLine[i] = prevReel.ReplaceWithRandom(bonusIndex, 7);
                }
                // Gaps are inserted on every reel, whether or not a bonus was replaced. The reel
                // index selects both the CanRoundBonus result and that reel's excluded icons.
                reelLine[i] = reelLine[i].InsertGaps(Params.GapIndex, 6, Params.CanRoundBonus(i), Params.BonusIcons,
                    Params.ExcludedIcons[i], true);
            }
            return reelLine;
        }

        protected override List<List<int>> GetSpinedReels() {
            return base.GetSpinedReels().ToReelLine();
        }
    }
}
