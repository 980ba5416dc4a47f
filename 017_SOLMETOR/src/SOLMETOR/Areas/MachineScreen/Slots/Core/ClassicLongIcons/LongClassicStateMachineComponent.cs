/*
 * Game state machine component for tall-icon classic slots that reshapes each spin response before
 * it is used. Every visible reel gets one cell added below and one above. A tall icon cut off at
 * that edge is repeated; otherwise a gap or a generated icon fills the cell. Win line icon indexes
 * are then each increased by the reel count to match the added top row.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Controllers.Slot;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicStateMachineComponent : ClassicGameStateMachineComponent {
        public LongClassicStateMachineComponent(Game game, IGameApi gameApi, BetManager betManager, 
                                                ExecutionStrategies executionStrategies, MachinesExecutionStrategies machinesExecutionStrategies,
                                                ClassicExecutionStrategies classicExecutionStrategies, StartBonusGameComponent startBonusGameComponent,
                                                MachinesEventAggregator machinesEventAggregator, SessionEventAggregator sessionEventAggregator, GameSession gameSession) :
            base(game, gameApi, betManager, executionStrategies, machinesExecutionStrategies,
                classicExecutionStrategies, startBonusGameComponent, machinesEventAggregator, sessionEventAggregator, gameSession) {
        }

        /// <summary>
        /// Mutates the response in place, and a null response is returned untouched.
        /// </summary>
        protected override void ExpandOriginalReels(SpinResponseEx response) {
            if (response == null) return;
            var viewReels = response.ViewReels;
            for (var reelIndex = 0; reelIndex < viewReels.Count; reelIndex++) {
                int bottomGap = -1, upperGap = -1;
                var lastLine = viewReels[reelIndex].Count - 1;
                var lastIconIndex = lastLine;

                //Last line
                var longIcon = FindLongIcon(viewReels[reelIndex][lastLine]);
                // Bottom run example: {7, 7, 3, 7} where 7 has height 2 gives a run of 1, 1 % 2 =
                // 1, so 7 is appended.
                if (longIcon != null)
                {
                    var lineIcon = FindLongIcon(viewReels[reelIndex][lastLine]);
                    while (lineIcon != null && lineIcon.Index == longIcon.Index && lastLine > 0)
                    {
                        lastLine--;
                        lineIcon = FindLongIcon(viewReels[reelIndex][lastLine]);
                    }

                    // When every row is that icon, lastLine ends at -1 so the run length counts
                    // all rows.
                    if (lastLine == 0 && lineIcon != null && lineIcon.Index == longIcon.Index)
                        lastLine--;

                    lastIconIndex = lastLine;

                    var lineCount = (viewReels[reelIndex].Count - lastLine - 1) % longIcon.Height;
                    if (lineCount < longIcon.Height && lineCount > 0)
                        bottomGap = longIcon.Index;
                }

                //First line
                longIcon = FindLongIcon(viewReels[reelIndex][0]);
                // When the whole reel is one tall icon, lastIconIndex is -1, so the loop below
                // doesn't run and the top gets normal padding.
                if (longIcon != null)
                {
                    var firstLine = 0;
                    var lineIcon = FindLongIcon(viewReels[reelIndex][firstLine]);
                    // Stops at lastIconIndex, the last row that isn't part of the bottom run.
                    while (lineIcon != null && lineIcon.Index == longIcon.Index && firstLine <= lastIconIndex)
                    {
                        firstLine++;
                        lineIcon = FindLongIcon(viewReels[reelIndex][firstLine]);
                    }

                    // In the earlier example the top run is 2, and 2 % 2 = 0, so no repeat is
                    // added above.
                    firstLine = firstLine % longIcon.Height;
                    if (firstLine < longIcon.Height && firstLine > 0)
                        upperGap = longIcon.Index;
                }

                // Every reel grows by exactly one cell at each end, whichever branch is taken.
                if (bottomGap == -1)
                    AddGaps(viewReels[reelIndex], Params.GapIndex, Params.IconCount, Params.CanRoundBonus(reelIndex), Params.BonusIcons, Params.ExcludedIcons[reelIndex]);
                else
                    viewReels[reelIndex].Add(bottomGap);

                if (upperGap == -1)
                    InsertGaps(viewReels[reelIndex], Params.GapIndex, Params.IconCount, Params.CanRoundBonus(reelIndex), Params.BonusIcons, Params.ExcludedIcons[reelIndex]);
                else
                    viewReels[reelIndex].Insert(0, upperGap);
            }

            // Runs once all reels are padded, for example with 5 reels index 3 becomes 8.
            foreach (var line in response.WinLines) {
                // Replaces each list with a new shifted list.
                line.IconsIndexes = line.IconsIndexes.Select(iconsIndex => iconsIndex + Params.Reels).ToList();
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
            var iconIndex = reel[reel.Count - 1] == gapIndex ? MachineExt.GenerateItem(canRndBonus, iconCount, bonusIcons.ToList(), excludeIcons, gapIndex) : Params.GapIndex;
            reel.Add(iconIndex);
        }

        /// <summary>
        /// Returns null for icons that aren't tall, which ends the run loops.
        /// </summary>
        private ClassicLongIcon FindLongIcon(int iconIndex) {
            return Params.LongIcons.FirstOrDefault(longIcon => longIcon.Index == iconIndex);
        }
    }
}
