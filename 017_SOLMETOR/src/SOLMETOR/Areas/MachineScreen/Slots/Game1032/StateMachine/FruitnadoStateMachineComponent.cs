/*
 * Wraps the classic game state machine's spin request and, after the base request returns, sets
 * the response's free spins IsBegin flag when TotalFreeSpins is positive and equals
 * FreeSpins.Count.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Controllers.Slot;
using Evtero;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Shared.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032.StateMachine
{
    public class FruitnadoStateMachineComponent:ClassicGameStateMachineComponent
	{
        public FruitnadoStateMachineComponent(Game game,
            IGameApi gameApi,
            BetManager betManager,
            ExecutionStrategies executionStrategies,
            MachinesExecutionStrategies machinesExecutionStrategies,
            ClassicExecutionStrategies classicExecutionStrategies,
            StartBonusGameComponent startBonusGameComponent,
            MachinesEventAggregator machinesEventAggregator,
            SessionEventAggregator sessionEventAggregator,
			BRITEVEX.Shared.Common.Model.GameSession gameSession)
            : base(game,
                gameApi,
                betManager,
                executionStrategies,
                machinesExecutionStrategies,
                classicExecutionStrategies,
                startBonusGameComponent,
                machinesEventAggregator,
                sessionEventAggregator,
				gameSession)
        {
        }

        public override async Task<SpinResponseEx> DoRequest()
        {
            // The correction runs after the base request, so it adjusts the response the base
            // returned before any caller sees it.
            var response = await base.DoRequest();
            CorrectFreeSpins(response);
            return response;
        }

        /// <summary>
        /// Example: TotalFreeSpins 10 with FreeSpins.Count 10 sets IsBegin to true; a Count of 9 or
        /// a TotalFreeSpins of 0 leaves IsBegin as the base left it. A null response is returned
        /// unchanged.
        /// </summary>
        private void CorrectFreeSpins(SpinResponseEx response)
        {
            if (response != null 
                && response.TotalFreeSpins > 0 
                && response.TotalFreeSpins == response.FreeSpins.Count)
            {
                response.FreeSpins.IsBegin = true;
            }
        }
    }
}
