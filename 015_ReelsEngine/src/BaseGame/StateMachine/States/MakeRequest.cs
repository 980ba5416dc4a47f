/*
 * A response state that, on entry, replays the current response into the root machine when its
 * Continue flag is set.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using Evtero.Fsm;
using ReelsEngine.BaseGame.StateMachine.Events;


namespace ReelsEngine.BaseGame.StateMachine.States
{
    public class MakeRequest<TResponse> : ResponseState<TResponse> where TResponse : SpinResponse
    {
        /// <summary>
        /// Other code in this assembly sets this before entry. It is cleared after one replay, so
        /// later entries do not resend.
        /// </summary>
        internal bool Continue;

        public MakeRequest(BaseState parent, ResponseHolder<TResponse> responseHolder, string id)
            : base(parent, id, responseHolder)
        {
            Id = id;
        }

        protected override void OnEntered(Evtero.Events.Event e)
        {
            base.OnEntered(e);
            // Runs after base entry, so the ParamedEntered handlers have already fired before the
            // replayed ResponseEvent is sent.
            if (Continue)
            {
                ((BaseState)Root).SendEvent(new ResponseEvent<TResponse>(CurrentResponse));
                Continue = false;
            }
        }       
    }
}
