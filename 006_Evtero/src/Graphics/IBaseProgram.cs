namespace Evtero.Graphics
{
    /// <summary>
    /// The plain program: position, colour and texture, with no effect.
    /// </summary>
    public interface IBaseProgram
    {
    }
}
