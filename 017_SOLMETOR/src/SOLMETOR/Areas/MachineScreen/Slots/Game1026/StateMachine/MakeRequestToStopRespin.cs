/*
 * Transition from MakeRequest to Stopping for a spin made during a respin.
 */
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class MakeRequestToStopRespin<TResponse> : RepostResponseTransition<TResponse>
        where TResponse : SpinResponseEx
    {

        public MakeRequestToStopRespin(BaseState targetState, ResponseHolder<TResponse> responseHolder)
            : base(targetState, responseHolder)
        {}

        /// <summary>
        /// Tests PreviousResponse, not the event's response, so the choice rests on whether the
        /// response before this request had respins.
        /// </summary>
        protected override bool ResponseEventTest(ResponseEvent<TResponse> re)
        {
            return PreviousResponse.RespinCount > 0;
        }
    }
}
