/*
 * Extends the classic slot state machine only in how original reels are expanded: after the base
 * expansion, every symbol 13 in the response's view reels is rewritten as symbol 2.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Controllers.Slot;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Utils;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1052
{
    internal class SuperTripleJewelsDeluxeStateMachineComponent : ClassicGameStateMachineComponent
    {
        public SuperTripleJewelsDeluxeStateMachineComponent(Game game,
            IGameApi gameApi, BetManager betManager, ExecutionStrategies executionStrategies, MachinesExecutionStrategies machinesExecutionStrategies,
            ClassicExecutionStrategies classicExecutionStrategies, StartBonusGameComponent startBonusGameComponent,
            MachinesEventAggregator machinesEventAggregator, SessionEventAggregator sessionEventAggregator, GameSession gameSession) : base(game, gameApi, betManager,
            executionStrategies, machinesExecutionStrategies, classicExecutionStrategies, startBonusGameComponent, machinesEventAggregator, sessionEventAggregator, gameSession)
        {
        }

        protected override void ExpandOriginalReels(SpinResponseEx response)
        {
            base.ExpandOriginalReels(response);

            // A null response is still passed to the base first and is then left untouched.
            if (response != null)
            {
                // The lists are changed in place, so any later reader of ViewReels sees the
                // substitution; a reel of [13, 5, 13] becomes [2, 5, 2].
                foreach (List<int> vReel in response.ViewReels)
                {
                    for (var i = 0; i < vReel.Count; i++)
                    {
                        if (vReel[i] == 13)
                        {
                            vReel[i] = 2;
                        }
                    }
                }
            }
        }
    }
}
