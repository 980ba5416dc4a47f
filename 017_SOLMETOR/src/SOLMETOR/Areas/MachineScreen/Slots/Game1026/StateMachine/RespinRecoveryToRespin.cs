/*
 * Transition from respin recovery into Respin when the response has respins, followed by a fresh
 * SpinEvent.
 */
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class RespinRecoveryToRespin<TResponse> : RepostResponseTransition<TResponse>
            where TResponse : SpinResponseEx
    {
        public RespinRecoveryToRespin(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {
        }

        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return re.Response.RespinCount > 0 ;
        }

        /// <summary>
        /// The SpinEvent is what RespinToMakeRequest accepts in the Respin state, so recovery moves
        /// on toward BeginMakeRequest.
        /// </summary>
        protected override void RepostEvent()
        {
            base.StateMachine.SendEvent( new SpinEvent());
        }
    }
}
