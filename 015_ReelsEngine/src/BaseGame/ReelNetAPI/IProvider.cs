namespace ReelsEngine.BaseGame.ReelNetAPI
{
    /// <summary>
    /// Any provider, whatever its input and output types.
    /// </summary>
    public interface IProvider
    {
    }
}
