using ReelsEngine.BaseGame.ReelNetAPI;

namespace ReelsEngine.BaseGame.StateMachine.States
{
    /// <summary>
    /// Gets the current and the previous response.
    /// </summary>
    public delegate void StateParamedAction<in T>(T current, T previous) where T : SpinResponse;
}
