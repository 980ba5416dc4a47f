/*
 * Extends the base spin request so every non-null server response is rewritten in place before
 * callers see it. DoRequest awaits the base request and then calls ExpandOriginalReels. That
 * method pads each view reel with gap icons and shifts every win-line icon index. The settings it
 * uses (gap index, icon count, bonus icons and per-reel excluded icons) all come from the shared
 * Params.
 */
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Controllers.Slot;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;


namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicGameStateMachineComponent : GameStateMachineComponent
    {
        public ClassicGameStateMachineComponent(Evtero.Game game,
                                                IGameApi gameApi,
                                                BetManager betManager,
                                                ExecutionStrategies executionStrategies,
                                                MachinesExecutionStrategies machinesExecutionStrategies,
                                                ClassicExecutionStrategies classicExecutionStrategies,
                                                StartBonusGameComponent startBonusGameComponent,
                                                MachinesEventAggregator machinesEventAggregator,
                                                SessionEventAggregator sessionEventAggregator,
                                                GameSession gameSession)
            : base(game, gameApi, betManager, executionStrategies, machinesExecutionStrategies, classicExecutionStrategies, startBonusGameComponent, machinesEventAggregator,
                   sessionEventAggregator, gameSession)
        {
        }

        /// <summary>
        /// Looks up one reel's excluded icons in Params.ExcludedIcons by the reel's index.
        /// </summary>
        protected int[] GetExcludedIconsForReel(int reel)
        {
            return Params.ExcludedIcons[reel];
        }
         public override async Task<SpinResponseEx> DoRequest()
        {
            var response = await base.DoRequest();
            // The expansion runs before the response is returned, so callers never see the
            // unpadded reels.
            ExpandOriginalReels(response);
            return response;
        }
         protected virtual void ExpandOriginalReels(SpinResponseEx response)
        {
            // A null response is returned as is, skipping both rewrites.
            if (response != null)
            {
                var viewReels = response.ViewReels;
                for (int i = 0; i < viewReels.Count; i++)
                {
                    // Each reel is replaced by the result of InsertGaps. The last argument turns
                    // gap insertion on only when GapIndex is 0 or more.
                    viewReels[i] = viewReels[i].InsertGaps(Params.GapIndex, Params.IconCount, Params.CanRoundBonus(i), Params.BonusIcons, GetExcludedIconsForReel(i), Params.GapIndex > -1);
                }
                foreach (var winLine in response.WinLines)
                {
                    // Adds Params.Reels to every index. For example, with 5 reels the indexes [0,
                    // 6, 12] become [5, 11, 17].
                    winLine.IconsIndexes = winLine.IconsIndexes.Select(iconsIndex => iconsIndex + Params.Reels).ToList();
                }
            }
        }
    }
}
