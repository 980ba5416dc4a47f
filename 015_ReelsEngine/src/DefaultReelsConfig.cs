using System;
using Evtero;

namespace ReelsEngine
{
    /// <summary>
    /// Reel layout with linear start and stop curves, the same for every reel.
    /// </summary>
    public class DefaultReelsConfig : IReelsConfig
    {
        private static readonly Func<float, float, float, float> Linear = (r, x0, dx) => x0 + r * dx;

        public DefaultReelsConfig(Vector2D slotSize, Vector2D symbolSize, int reelCount, int lineCount,
            float sinScaleX = 0.15f, float sinScaleY = 0.5f, float sinOffset = 12, float brakeVelocityMultiplier = 1, int fps = 60)
        {
            SlotSize = slotSize;
            SymbolSize = symbolSize;
            ReelCount = reelCount;
            LineCount = lineCount;
            SinScaleX = sinScaleX;
            SinScaleY = sinScaleY;
            SinOffset = sinOffset;
            BrakeVelocityMultiplier = brakeVelocityMultiplier;
            FPS = fps;
        }

        public Vector2D SlotSize { get; set; }
        public Vector2D SymbolSize { get; set; }
        public Vector2D Offset { get; set; }
        public float FPS { get; set; }
        public int ReelCount { get; set; }
        public int LineCount { get; set; }
        public float SinScaleX { get; set; }
        public float SinScaleY { get; set; }
        public float SinOffset { get; set; }
        public float BrakeVelocityMultiplier { get; set; }

        public Func<float, float, float, float> GetStartEasing(int reelIndex)
        {
            return Linear;
        }

        public Func<float, float, float, float> GetStopEasing(int reelIndex)
        {
            return Linear;
        }

        public Func<float, float, float, float> GetStartTimeFunction(int reelIndex)
        {
            return Linear;
        }

        public Func<float, float, float, float> GetStopTimeFunction(int reelIndex)
        {
            return Linear;
        }
    }
}
