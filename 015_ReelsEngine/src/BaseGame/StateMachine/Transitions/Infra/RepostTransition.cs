/*
 * Base transition that posts a follow-up event to the root state machine once the transition
 * finishes.
 */
using ReelsEngine.BaseGame.StateMachine.States;
using Evtero.Fsm;

namespace ReelsEngine.BaseGame.StateMachine.Transitions.Infra
{
    public abstract class RepostTransition : AbstractTransition
    {        

        protected RepostTransition(BaseState targetState) : base(targetState) {}

        protected abstract void RepostEvent();        

        protected BaseState StateMachine
        {
            // Casts the source state's root to BaseState each time it is read, so the root must be
            // a BaseState.
            get { return (BaseState)SourceState.Root; }
        }

        protected override void OnFinished()
        {
            base.OnFinished();

            // Called after base finishing, so the follow-up event is sent only once the transition
            // has completed.
            RepostEvent();
        }
    }
}
