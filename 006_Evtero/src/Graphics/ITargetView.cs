/*
 * A target view that reports a TargetDescription of width and height.
 */
namespace Evtero.Graphics
{
    public interface ITargetView
    {
        TargetDescription Description { get; }
    }
}
