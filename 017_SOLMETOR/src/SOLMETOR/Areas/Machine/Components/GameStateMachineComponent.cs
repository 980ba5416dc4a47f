/*
 * Creates the slot's game state machine and serves as its spin requestor, so the state machine
 * obtains spin results through DoRequest. DoRequest starts a spin API call wrapped in a chain of
 * error-handling strategies and awaits it. Spin and Stop arrive through the machines event
 * aggregator. A swipe on the cheat area raises Spin only while swiping is enabled, and Spin
 * bubbles a DoSpinEvent rather than calling the server. When the bonus-restore strategy moves the
 * machine into the bonus, a braking system is registered, and on entering the bonus the reels are
 * stopped on the current response's view reels and the braking system is removed.
 */
using System;
using System.Threading.Tasks;
using Core;
using Core.Controllers.Infra.Events;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Controllers.Events;
using SOLMETOR.Controllers.Slot;
using Evtero;
using Evtero.Components;
using Evtero.Fsm;
using Evtero.Scene.V2;
using Newtonsoft.Json;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;
using SF.Common.Logging;
using Core.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Resources;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Machines.UI.Controls;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.Areas.Machine.Components
{
    public class GameStateMachineComponent : SlotComponentBase, ISpinRequestor<SpinResponseEx>
    {
        #region field

        protected readonly Game _game;
        protected readonly IGameApi _gameApi;
        protected readonly BetManager _betManager;
        protected readonly ExecutionStrategies _executionStrategies;
        protected readonly MachinesExecutionStrategies _machinesExecutionStrategies;
        private readonly ClassicExecutionStrategies _classicExecutionStrategies;
        private readonly StartBonusGameComponent _startBonusGameComponent;
        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly SessionEventAggregator _sessionEventAggregator;
        private readonly GameSession _gameSession;

        protected static XLog.Logger Log = XLog.LogManager.Default.GetLogger("GameStateMachineComponent", null);

        #endregion

        #region local field

        protected CheatArea _cheatArea;

        private bool _canSwipe;

        private Task<OperationResult<SpinResponseEx>> _spinRequestTask;

        #endregion

        #region ctor

        public GameStateMachineComponent(Game game,
            IGameApi gameApi,
            BetManager betManager,
            ExecutionStrategies executionStrategies,
            MachinesExecutionStrategies machinesExecutionStrategies,
            ClassicExecutionStrategies classicExecutionStrategies,
            StartBonusGameComponent startBonusGameComponent,
            MachinesEventAggregator machinesEventAggregator,
            SessionEventAggregator sessionEventAggregator,
            GameSession gameSession)
        {
            _game = game;
            _gameApi = gameApi;
            _betManager = betManager;
            _executionStrategies = executionStrategies;
            _machinesExecutionStrategies = machinesExecutionStrategies;
            _classicExecutionStrategies = classicExecutionStrategies;
            _startBonusGameComponent = startBonusGameComponent;
            _machinesEventAggregator = machinesEventAggregator;
            _sessionEventAggregator = sessionEventAggregator;
            _gameSession = gameSession;
        }

        #endregion

        #region override

        protected override void OnInitialize()
        {
            // The state machine is assigned first because SlotStateProvider is built around the
            // instance already stored in GameEnvironment.
            GameEnvironment.GameStateMachine = CreateGameStateMachine();
            GameEnvironment.SlotState = new SlotStateProvider(GameEnvironment.GameStateMachine);

            // The area is sized from symbol width and slot height, with the reel count passed
            // along. It is then shifted left by half a symbol width, so a symbol width of 200
            // moves it 100 units left, and added under icons_holder.
            _cheatArea = new CheatArea(_game,
                new Size((int)GameEnvironment.ReelConfig.SymbolSize.X, (int)GameEnvironment.ReelConfig.SlotSize.Y),
                GameEnvironment.ReelConfig.ReelCount);
            _cheatArea.Swipe += OnSwipe;
            _cheatArea.TransformModel.Position = new Vector2D(_cheatArea.TransformModel.Position.X - GameEnvironment.ReelConfig.SymbolSize.X / 2, _cheatArea.TransformModel.Position.Y);
            GameEnvironment.RootScene.BfSearch<SceneObject>("icons_holder").AddChild(_cheatArea);

            // Swiping starts enabled and is toggled only by the EnableChaetArea and
            // DisableCheatArea events.
            _canSwipe = true;

            // The handlers receive the component as o instead of closing over this.
            _machinesEventAggregator.EnableChaetArea.WeakSubscribe(this, (o, _) => o._canSwipe = true);
            _machinesEventAggregator.DisableCheatArea.WeakSubscribe(this, (o, _) => o._canSwipe = false);
            _machinesEventAggregator.Spin.WeakSubscribe(this, (o, _) => o.DoSpin());
            _machinesEventAggregator.Stop.WeakSubscribe(this, (o, _) => o.DoStop());

            // Logs the start and end of each scatter game together with the current game id.
            StateMachine.Scatter.Entering += () => Log.Info("Start scatter game #{0}", GameId);
            StateMachine.Scatter.Exited += () => Log.Info("End scatter game #{0}", GameId);
        }

        #endregion

        #region method

        /// <summary>
        /// This component is passed in as the ISpinRequestor. Subclasses can override this to
        /// supply a different state machine.
        /// </summary>
        protected virtual GameStateMachine<SpinResponseEx> CreateGameStateMachine() => new GameStateMachine<SpinResponseEx>(_game, GameEnvironment.RootScene.FramePulse, this);

        protected virtual void DoSpin()
        {
            DispatchBubblingEvent(new DoSpinEvent(GameEnvironment.SlotState.IsFreespins));
        }

        /// <summary>
        /// Consumes the pending cheat and stores the built request task in _spinRequestTask, which
        /// DoRequest awaits right after calling this.
        /// </summary>
        private void DoSpinTask()
        {
            var cheat = _cheatArea.Cheat;
            // The cheat is cleared before the request, so a chosen cheat applies to one spin only.
            _cheatArea.Cheat = SpinCheat.None;
            // The call uses the current bet, multiplier, lines and total bet, and is cancelled
            // through StopToken. Each strategy wraps the request with its own fallback
            // OperationResult. The bonus-restore handler either moves to the bonus or ignores it.
            // The run-out-of-coins handler uses GetResetMachineAction. Both machine-locked
            // handlers and the API-exception handler also push UpdateGamesInfo.
            _spinRequestTask = Exec.AsyncBlock(() =>
                _gameApi.Spin(GameId, _betManager.CurrentBet.Id, _betManager.CurrentBet.Value, _betManager.CurrentMultiplier.Id, _betManager.CurrentMultiplier.Value, _betManager.CurrentLines, _betManager.TotalBet, cheat)
                    .WithCancellation(StopToken)
                    .AsOperationResult())
                .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, new OperationResult<SpinResponseEx>(), StopToken))
                .With(func => _machinesExecutionStrategies.ShowErrorOnBonusResponseException(func, ViewContext, new OperationResult<SpinResponseEx>(), StopToken))
                .With(func => _machinesExecutionStrategies.ShowBonusRestore(func, ViewContext, () => ToBonus(), () => _startBonusGameComponent.IgnoreBonus(), new OperationResult<SpinResponseEx>(null), StopToken))
                .With(func => _classicExecutionStrategies.HandleErrorOnRunOutOfCoins(func, ViewContext, () => GetResetMachineAction(), this, new OperationResult<SpinResponseEx>(null), StopToken))
                .With(func => _classicExecutionStrategies.ShowErrorOnOpenMachineLocked(func, ViewContext, GameId, new OperationResult<SpinResponseEx>(), StopToken))
                .With(func => _machinesExecutionStrategies.ShowErrorOnMachineLocked(func, ViewContext, new OperationResult<SpinResponseEx>(), StopToken, () => { _sessionEventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing); }))
                .With(func => _machinesExecutionStrategies.ShowErrorOnApiResponseException(func, ViewContext, new OperationResult<SpinResponseEx>(), StopToken, () => { _sessionEventAggregator.UpdateGamesInfo.OnNext(Unit.Nothing); }))
                .Build();
        }

        /// <summary>
        /// Bubbles a SwitchGameEvent for the current game, found by GameId in the session's game
        /// list, with -1 as its second argument.
        /// </summary>
        private void GetResetMachineAction()
        {
            DispatchBubblingEvent(new SwitchGameEvent(_gameSession.Games.GetById(GameId), -1));
        }

        protected virtual void DoStop()
        {
            StateMachine.DoStop();
        }

        /// <summary>
        /// Returns null both when the result is marked cancelled and when an
        /// OperationCanceledException escapes. Only the cancelled result also bubbles
        /// BackToArenaEvent, so callers must handle a null response.
        /// </summary>
        public virtual async Task<SpinResponseEx> DoRequest()
        {
            try
            {
                DoSpinTask();

                var result = await _spinRequestTask;
                if (result.IsCancelled)
                {
                    DispatchBubblingEvent(BackToArenaEvent.Default); return null;
                }
                return result.Result;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Raises Spin through the aggregator rather than calling DoSpin, so swipes go through the
        /// same subscription as other spin requests.
        /// </summary>
        private void OnSwipe()
        {
            if (_canSwipe)
                _machinesEventAggregator.Spin.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// Registers a braking system with update order 50, then transitions to the bonus. The
        /// removal handler runs on Bonus.Entered.
        /// </summary>
        private void ToBonus()
        {
            var breakingSystem = new ImmediatelyBrakingSystem(GameEnvironment.ReelEngine.EntitiesEngine) { UpdateOrder = 50 };
            breakingSystem.Register();

            // Declared as null first so the lambda can refer to itself and unsubscribe, which
            // makes it run on the first bonus entry only.
            Action unregisterBreakingSystem = null;
            unregisterBreakingSystem = () =>
            {
                StateMachine.Bonus.Entered -= unregisterBreakingSystem;

                void stopReels()
                {
                    // Gaps are inserted into the response's view reels before the reels are told
                    // where to stop.
                    FixGaps();

                    // Each of Params.Reels reels is stopped on its entry in the current response.
                    // A zero-length GameTime update then lets the engine process the stops without
                    // advancing time.
                    for (var reel = 0; reel < Params.Reels; reel++)
                        GameEnvironment.ReelEngine.Stop(reel, StateMachine.MakeRequest.CurrentResponse.ViewReels[reel]);
                    GameEnvironment.ReelEngine.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero));
                }
                // Reel stopping is marshalled to the game's context; the braking system is
                // unregistered after that call.
                ContextMarshaller.Marshal(_game, stopReels);

                breakingSystem.Unregister();
            };
            StateMachine.Bonus.Entered += unregisterBreakingSystem;
            StateMachine.ToBonus();
        }

        /// <summary>
        /// Replaces every entry of the current response's ViewReels in place with the result of
        /// InsertGaps. That result depends on the gap index, icon count, whether reel i can round a
        /// bonus, and the bonus icons.
        /// </summary>
        private void FixGaps()
        {
            var reels = StateMachine.MakeRequest.CurrentResponse.ViewReels;
            for (var i = 0; i < reels.Count; i++)
                reels[i] = MachineExt.InsertGaps(reels[i], Params.GapIndex, Params.IconCount, Params.CanRoundBonus(i),
                    Params.BonusIcons);
        }

        #endregion
    }
}
