namespace SF.Common
{
    /// <summary>
    /// Base of the commands resolved by the command factory; each command has its own Execute.
    /// </summary>
    public abstract class CommandBase
    {
    }
}
