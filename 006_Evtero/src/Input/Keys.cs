namespace Evtero.Input
{
    /// <summary>
    /// Keys the engine reacts to; platforms map their key codes onto these.
    /// </summary>
    public enum Keys
    {
        Unknown,
        Back,
        Enter,
        Space,
        Escape
    }
}
