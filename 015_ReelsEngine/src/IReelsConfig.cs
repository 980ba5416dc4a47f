/*
 * Holds geometry vectors, frame rate, reel and line counts, sine scale and offset values, and a
 * braking multiplier for the reel view. It also supplies easing and time functions chosen per
 * reel.
 */
using Evtero;
using System;

namespace ReelsEngine
{
    public interface IReelsConfig
    {
        Vector2D SlotSize { get; }
        Vector2D SymbolSize { get; }
        Vector2D Offset { get; }
        float FPS { get; }

        int ReelCount { get; }
        int LineCount { get; }

        float SinScaleX { get; }
        float SinScaleY { get; }
        float SinOffset { get; }

        float BrakeVelocityMultiplier { get; }

        /// <summary>
        /// Returned per reel index, so each reel can start and stop with its own three-argument
        /// curve.
        /// </summary>
        Func<float, float, float, float> GetStartEasing(int reelIndex); 
        Func<float, float, float, float> GetStopEasing(int reelIndex);

        Func<float, float, float, float> GetStartTimeFunction(int reelIndex);
        Func<float, float, float, float> GetStopTimeFunction(int reelIndex);
    }
}
