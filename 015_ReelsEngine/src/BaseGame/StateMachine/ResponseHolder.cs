/*
 * Shared mutable pair holding the latest spin response and the one before it.
 */
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine
{
    public class ResponseHolder<TResponse>where TResponse : SpinResponse
    {
        public TResponse CurrentResponse;
        public TResponse PreviousResponse;
    }
}
