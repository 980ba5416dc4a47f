/*
 * Pads each reel of a spin response with one entry above and one below, then shifts the win line
 * positions to match. Icon 7 at an edge with a non-zero neighbour gets a 0 placed next to it. Any
 * other edge gets either an item from MachineExt.GenerateItem or Params.GapIndex. The response is
 * changed in place, so a second call would pad and shift again.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Controllers.Slot;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsStateMachineComponent : ClassicGameStateMachineComponent
    {
        /// <summary>
        /// Has the same value as the literal 7 tested in ExpandOriginalReels and in the gap
        /// helpers.
        /// </summary>
        public const int InternalGapIndex = 7;

        public WinterWinsStateMachineComponent(Game game, IGameApi gameApi, BetManager betManager,
            ExecutionStrategies executionStrategies, MachinesExecutionStrategies machinesExecutionStrategies,
            ClassicExecutionStrategies classicExecutionStrategies,
            StartBonusGameComponent startBonusGameComponent, MachinesEventAggregator machinesEventAggregator,
            SessionEventAggregator sessionEventAggregator,GameSession gameSession)
            : base(game, gameApi, betManager, executionStrategies, machinesExecutionStrategies,
                classicExecutionStrategies, startBonusGameComponent, machinesEventAggregator, sessionEventAggregator,
                gameSession)
        {
        }

        protected override void ExpandOriginalReels(SpinResponseEx response)
        {
            // A null response is left alone. Each reel needs at least three entries, since reel[3]
            // is read after the top insert.
            if (response != null)
            {
                List<List<int>> viewReels = response.ViewReels;
                for (int reelIndex = 0; reelIndex < viewReels.Count; reelIndex++)
                {
                    var reel = new List<int>(viewReels[reelIndex]);

	                // Example, with a gap index other than 3: [7,5,3] gets a 0 on top and becomes
	                // [0,7,5,3]. Its bottom 3 is neither the gap nor 7, so AddGaps appends the gap
	                // index.
	                if (reel[0] == 7 && reel[1] != 0)
	                {
		                reel.Insert(0, 0);
	                }
	                else
	                {
		                InsertGaps(reel, Params.GapIndex, Params.IconCount, Params.CanRoundBonus(reelIndex), Params.BonusIcons,
			                GetExcludedIconsForReel(reelIndex));
	                }

					// After the top insert, reel[3] and reel[2] are the original last and middle
					// entries of a three-entry reel.
					if (reel[3] == 7 && reel[2] != 0)
	                {
		                reel.Add(0);
	                }
	                else
	                {
		                AddGaps(reel, Params.GapIndex, Params.IconCount, Params.CanRoundBonus(reelIndex), Params.BonusIcons,
			                GetExcludedIconsForReel(reelIndex));
	                }

					viewReels[reelIndex] = reel;
                }

                foreach (var line in response.WinLines)
                {
                    // Adds Params.Reels to each position, one row's worth, to match the entry
                    // inserted on top of every reel.
                    line.IconsIndexes = line.IconsIndexes.Select(iconsIndex => iconsIndex + Params.Reels).ToList();
                }
            }
        }

	    void InsertGaps(List<int> reel, int gapIndex, int iconCount,
		    bool canRndBonus, IEnumerable<int> bonusIcons, int[] excludeIcons)
	    {
		    // A gap or 7 on the edge gets a generated neighbour; any other icon gets a gap.
		    if (reel[0] == gapIndex || reel[0] == 7)
		    {
			    reel.Insert(0, MachineExt.GenerateItem(canRndBonus, iconCount, bonusIcons.ToList(), excludeIcons, gapIndex));
		    }
			else
		    {
			    reel.Insert(0, Params.GapIndex);
		    }
	    }
	    void AddGaps(List<int> reel, int gapIndex, int iconCount,
		    bool canRndBonus, IEnumerable<int> bonusIcons, int[] excludeIcons)
	    {
		    if (reel[3] == gapIndex || reel[3] == 7)
		    {
			    reel.Add(MachineExt.GenerateItem(canRndBonus, iconCount, bonusIcons.ToList(), excludeIcons, gapIndex));
		    }
		    else
		    {
			    reel.Add(Params.GapIndex);
		    }
        }
	}
}
