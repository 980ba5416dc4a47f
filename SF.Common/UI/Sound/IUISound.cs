namespace SF.Common.UI.Sound
{
    /// <summary>
    /// The player of the interface's sounds; the showing behaviours hold the current one.
    /// </summary>
    public interface IUISound
    {
    }
}
