/*
 * Maps an animation number to a start-state name, while a single stop-state name serves all
 * animations.
 */
namespace ReelsEngine
{
    public interface IReelAnimationNameConvention
    {
        string GetStartStateName(int animationNum);
        string GetStopStateName();
    }
}
