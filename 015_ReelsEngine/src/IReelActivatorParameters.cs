/*
 * Read-only inputs that IReelAnimationActivator's Start, Stop and AnimationDuration receive.
 */
namespace ReelsEngine
{
    public interface IReelActivatorParameters
    {
        int ReelNumber { get; }
        int IconPosition { get; }
        int IconIndex { get; }
        int AnimationNumber { get; }
    }
}
