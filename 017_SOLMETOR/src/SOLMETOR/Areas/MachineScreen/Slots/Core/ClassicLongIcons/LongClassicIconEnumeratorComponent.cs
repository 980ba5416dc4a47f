/*
 * Adapts the classic icon enumerator component to tall icons that span several rows. It builds the
 * long-icon enumerator and pads each initial reel with one extra cell below and one above. When a
 * tall icon is cut off at an edge, that icon is repeated past the edge; otherwise a gap or a
 * generated icon fills the cell.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Machines.Networking.Model;
using ReelsEngine;
using Evtero;
using Evtero.Models;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicIconEnumeratorComponent : ClassicIconEnumeratorComponent {
        protected override IIconEnumerator CreateIconEnumerator() {
            return new LongClassicIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex, Params.LongIcons, this.Params.SmallIcons, 0, 3);
        }

        protected override List<List<int>> GetSpinedReels() {
            // Reel contents come from the start-game response's spun reels, converted by
            // ToReelLine.
            return StartGameResponse.SpinedReels.ToReelLine();
        }

        /// <summary>
        /// Measures the run of one tall icon touching the bottom, then the top, of each reel. A run
        /// that isn't a whole multiple of the icon height is cut off, so its index is added at that
        /// edge instead of padding. For example, column {2, 7, 7} where icon 7 has height 3: the
        /// bottom run is 2, 2 % 3 = 2, so 7 is appended.
        /// </summary>
        protected override void ExpandInitialReels(List<List<int>> initialReels) {
            for (var reelIndex = 0; reelIndex < initialReels.Count; reelIndex++) {
                int bottomGap = -1, upperGap = -1;
                var lastLine = initialReels[reelIndex].Count - 1;
                var lastIconIndex = lastLine;

                var longIcon = FindLongIcon(initialReels[reelIndex][lastLine]);
                if (longIcon != null)
                {
                    var lineIcon = FindLongIcon(initialReels[reelIndex][lastLine]);
                    while (lineIcon != null && lineIcon.Index == longIcon.Index && lastLine > 0)
                    {
                        lastLine--;
                        lineIcon = FindLongIcon(initialReels[reelIndex][lastLine]);
                    }
                    // When every row is that icon, lastLine ends at -1 so the run length covers
                    // all rows, for example {7, 7, 7} with height 3 gives 3 % 3 = 0 and no repeat.
                    if (lastLine == 0 && lineIcon != null && lineIcon.Index == longIcon.Index)
                        lastLine--;
                    lastIconIndex = lastLine;

                    var lineCount = (initialReels[reelIndex].Count - lastLine - 1) % longIcon.Height;
                    if (lineCount < longIcon.Height && lineCount > 0)
                        bottomGap = longIcon.Index;
                }
                    
                longIcon = FindLongIcon(initialReels[reelIndex][0]);
                // A reel fully covered by one tall icon (lastIconIndex of -1) skips the top check
                // and gets normal padding.
                if (longIcon != null && lastIconIndex >= 0)
                {
                    var firstLine = 0;
                    var lineIcon = FindLongIcon(initialReels[reelIndex][firstLine]);
                    // The top run stops at lastIconIndex, the last row that isn't part of the
                    // bottom run.
                    while (lineIcon != null && lineIcon.Index == longIcon.Index && firstLine <= lastIconIndex)
                    {
                        firstLine++;
                        lineIcon = FindLongIcon(initialReels[reelIndex][firstLine]);
                    }

                    // Same cut-off test as the bottom, for example a run of 4 with height 3 gives
                    // 1, so the icon is repeated above.
                    firstLine = firstLine % longIcon.Height;
                    if (firstLine < longIcon.Height && firstLine > 0)
                        upperGap = longIcon.Index;
                }

                if (bottomGap == -1)
                    AddGaps(initialReels[reelIndex], Params.GapIndex, Params.IconCount, Params.CanRoundBonus(reelIndex), Params.BonusIcons, Params.ExcludedIcons[reelIndex]);
                else
                    initialReels[reelIndex].Add(bottomGap);

                if (upperGap == -1)
                    InsertGaps(initialReels[reelIndex], Params.GapIndex, Params.IconCount, Params.CanRoundBonus(reelIndex), Params.BonusIcons, Params.ExcludedIcons[reelIndex]);
                else
                    initialReels[reelIndex].Insert(0, upperGap);
            }
        }

        /// <summary>
        /// Inserts a generated icon above when the top cell is a gap, and a gap otherwise.
        /// </summary>
        private void InsertGaps(List<int> reel, int gapIndex, int iconCount, bool canRndBonus, IEnumerable<int> bonusIcons, int[] excludeIcons) {
            var iconIndex = reel[0] == gapIndex ? MachineExt.GenerateItem(canRndBonus, iconCount, bonusIcons.ToList(), excludeIcons, gapIndex) : Params.GapIndex;
            reel.Insert(0, iconIndex);
        }

        /// <summary>
        /// Mirror of InsertGaps that appends below the bottom cell.
        /// </summary>
        private void AddGaps(List<int> reel, int gapIndex, int iconCount, bool canRndBonus, IEnumerable<int> bonusIcons, int[] excludeIcons) {
            var iconIndex = reel[reel.Count - 1] == gapIndex ?  MachineExt.GenerateItem(canRndBonus, iconCount, bonusIcons.ToList(), excludeIcons, gapIndex) : Params.GapIndex;
            reel.Add(iconIndex);
        }

        /// <summary>
        /// Returns null for icons that aren't tall, which the run loops treat as the end of a run.
        /// </summary>
        private ClassicLongIcon FindLongIcon(int iconIndex) {
            return Params.LongIcons.FirstOrDefault(longIcon => longIcon.Index == iconIndex);
        }
    }
}
