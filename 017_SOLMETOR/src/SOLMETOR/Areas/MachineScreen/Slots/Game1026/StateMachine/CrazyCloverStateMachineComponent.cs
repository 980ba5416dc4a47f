/*
 * Game state machine component that passes all its services to GameStateMachineComponent and
 * changes only which state machine it creates.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Controllers.Slot;
using Evtero;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class CrazyCloverStateMachineComponent : GameStateMachineComponent
    {
        public CrazyCloverStateMachineComponent(/* Initialization */
            Game game, IGameApi gameApi, BetManager betManager, ExecutionStrategies executionStrategies,
            MachinesExecutionStrategies machinesExecutionStrategies, ClassicExecutionStrategies classicExecutionStrategies, StartBonusGameComponent startBonusGameComponent
            , MachinesEventAggregator machinesEventAggregator, SessionEventAggregator sessionEventAggregator, GameSession gameSession
            ) : base(game, gameApi, betManager, executionStrategies, machinesExecutionStrategies, classicExecutionStrategies, startBonusGameComponent
            , machinesEventAggregator, sessionEventAggregator, gameSession)
        {
        }

        /// <summary>
        /// Creates the CrazyCloverStateMachine that the respin animation component casts to, driven
        /// by the root scene's frame pulse, with this component as its spin requestor.
        /// </summary>
        protected override GameStateMachine<SpinResponseEx> CreateGameStateMachine()
        {
            return new CrazyCloverStateMachine<SpinResponseEx>(_game, GameEnvironment.RootScene.FramePulse, this);
        }
    }
}
