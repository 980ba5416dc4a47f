/*
 * Groups three public, mutable vectors: a position, a velocity and an offset.
 */
using Evtero;

namespace ReelsEngine.Components
{
    public class BrakingCalculationInfo
    {
        public Vector2D Position;

        public Vector2D Velocity;

        public Vector2D Offset;
    }
}
