/*
 * Read access to the current and previous response for transitions, covariant like IResponseState.
 */
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.Transitions.Infra
{
    public interface IResponseTransition<out TResponse> where TResponse : SpinResponse
    {
        TResponse CurrentResponse { get; }
        TResponse PreviousResponse { get; }
    }
}
