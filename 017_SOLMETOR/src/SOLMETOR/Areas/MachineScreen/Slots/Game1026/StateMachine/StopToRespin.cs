/*
 * Transition from Stop into Respin when the latest response has respins, followed by a fresh
 * SpinEvent.
 */
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class StopToRespin<TResponse> : RepostResponseTransition<TResponse>
            where TResponse : SpinResponseEx
    {
        public StopToRespin(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {}

        /// <summary>
        /// Example: RespinCount 1 passes; RespinCount 0 leaves Stop to its other transitions.
        /// </summary>
        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return re.Response.RespinCount > 0;
        }

        /// <summary>
        /// The new SpinEvent lets RespinToMakeRequest carry Respin on to BeginMakeRequest.
        /// </summary>
        protected override void RepostEvent()
        {
            base.StateMachine.SendEvent( new SpinEvent());
        }
    }
}
