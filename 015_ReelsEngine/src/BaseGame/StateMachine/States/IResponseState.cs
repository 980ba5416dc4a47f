/*
 * Read access to the current and previous response, covariant so that derived response types
 * convert upward.
 */
using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.States
{
    public interface IResponseState<out TResponse> where TResponse : SpinResponse
    {
        TResponse CurrentResponse { get; }
        TResponse PreviousResponse { get; }
    }
}
