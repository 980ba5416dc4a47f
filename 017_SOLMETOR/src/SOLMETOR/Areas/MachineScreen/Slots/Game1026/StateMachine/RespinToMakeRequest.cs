/*
 * Transition out of Respin into BeginMakeRequest, triggered by a spin event and followed by a
 * make-request event.
 */
using Evtero.Events;
using ReelsEngine.BaseGame.StateMachine.Events;
using ReelsEngine.BaseGame.StateMachine.Transitions.Infra;
using Evtero.Fsm;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026.StateMachine
{
    class RespinToMakeRequest : RepostTransition
    {
        public RespinToMakeRequest(BaseState targetState)
            : base(targetState)
        {
        }

        /// <summary>
        /// Accepts any SpinEvent and rejects every other event.
        /// </summary>
        public override bool EventTest(Event e)
        {
            var res = false;
            if (e is SpinEvent)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Sends the shared MakeRequestEvent.Default after the move into BeginMakeRequest.
        /// </summary>
        protected override void RepostEvent()
        {
            base.StateMachine.SendEvent(MakeRequestEvent.Default);
        }
    }
}
