using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Controllers.Slot;
using Evtero;
using Newtonsoft.Json;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027.StateMachine
{
    /// <summary>
    /// Adjusts spin responses for free spins awarded inside free spins.
    /// </summary>
    internal class RumbleReelsStateMachineComponent : ClassicGameStateMachineComponent
    {
        public RumbleReelsStateMachineComponent(Evtero.Game game,
            IGameApi gameApi,
            BetManager betManager,
            ExecutionStrategies executionStrategies,
            MachinesExecutionStrategies machinesExecutionStrategies,
            ClassicExecutionStrategies classicExecutionStrategies,
            StartBonusGameComponent startBonusGameComponent,
            MachinesEventAggregator machinesEventAggregator,
            SessionEventAggregator sessionEventAggregator,
            GameSession gameSession) : base(game, gameApi, betManager,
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
            var result = await base.DoRequest();
            // The correction is applied before callers see the response, so IsBegin is already set
            // when it is handled.
            CorrectFreeSpins(result);
            return result;
        }

        /// <summary>
        /// The game has the feature 'free spins within free spins', and this function corrects the server response by setting
        /// IsBegin flag to true if the response contains the exact number of free spins passed by the
        /// starting scatter icons (SpinResponseEx.TotalFreeSpins)
        /// </summary>
        private void CorrectFreeSpins(SpinResponseEx response)
        {
            // A count equal to the total means the awarded block is new; for example 10 of 10
            // marks a start and 7 of 10 does not.
            if (response != null && response.TotalFreeSpins > 0 && response.TotalFreeSpins == response.FreeSpins.Count)
            {
                response.FreeSpins.IsBegin = true;
            }
        }
    }
}
