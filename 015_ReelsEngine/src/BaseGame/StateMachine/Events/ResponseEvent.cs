/*
 * Event that carries a spin response for transitions to test. The response is fixed at
 * construction and can only be read afterward.
 */
using Evtero.Events;
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Events
{
    public class ResponseEvent<TResponse> : Event where TResponse : SpinResponse
    {
        private readonly TResponse _response;

        public ResponseEvent(TResponse response)
        {
            _response = response;
        }

        public TResponse Response
        {
            get { return _response; }
        }
    }
}
