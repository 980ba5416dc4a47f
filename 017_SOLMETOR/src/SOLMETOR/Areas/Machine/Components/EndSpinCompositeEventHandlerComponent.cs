/*
 * Runs the end-of-spin handlers when the state machine enters Stop, then resumes it. The handlers
 * are the piggy counter, win events and the five-in-a-row, level-up and mega-win popups. The
 * bottom panel is disabled when handling begins. It is enabled again when Stop is exited, unless
 * autospins or free spins are running.
 */
using BRITEVEX.Machines;
using Evtero;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.States;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.Machine.Components
{
    internal class EndSpinCompositeEventHandlerComponent : CompositeEventHandlerComponent
    {
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly Game _game;

        public EndSpinCompositeEventHandlerComponent(ComponentFactory componentContext, 
                                                     MachinesEventAggregator eventAggregator, 
                                                     Game game) : base(componentContext)
        {
            _eventAggregator = eventAggregator;
            _game = game;
        }

        protected override void OnInitialize()
        {
            // Handlers run in the listed order, and any type not registered is left out.
            Subscribe((s, a) => s.Stop.ParamedEntered += a, (s, a) => s.Stop.ParamedEntered -= a)
                .WithHandler<PiggyCounterComponent>()
                .WithHandler<WinEventTriggerComponent>()
                .WithHandler<FiveInRowPopupComponent>()
                .WithHandler<LevelUpPopupComponent>()
                .WithHandler<MegaWinPopupComponent>()
                .ResumeStateMachine();

            // This handler is attached directly rather than through Subscribe, so OnStop does not
            // detach it.
            StateMachine.Stop.Exited += EnablePanels;
        }

        protected override void Handle(SpinResponseEx current, SpinResponseEx previous)
        {
            // DisablePanels goes through the game's MarshalAsync, and then the handler chain
            // starts.
            _game.MarshalAsync(DisablePanels);
            base.Handle(current, previous);
        }

        protected virtual void EnablePanels()
        {
            // During autospins or free spins the bottom panel stays disabled between spins.
            if (!GameEnvironment.SlotState.IsAutospins && !GameEnvironment.SlotState.IsFreespins)
            {
                _eventAggregator.EnableBottomPanel.OnNext(Evtero.Unit.Nothing);
            }
        }

        private void DisablePanels()
        {
            _eventAggregator.DisableBottomPanel.OnNext(Evtero.Unit.Nothing);
        }
    }
}
