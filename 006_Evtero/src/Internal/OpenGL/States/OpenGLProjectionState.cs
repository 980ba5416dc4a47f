/*
 * Turns a parallel projection rectangle into four floats: x scale, y scale, x offset, y offset.
 */
using Evtero.Graphics.States;

namespace Evtero.Internal.OpenGL.States
{
    public class OpenGlProjectionState: ProjectionState
    {
        internal float[] Projection;

        public OpenGlProjectionState(ProjectionDescription description) : base(description)
        {
            var p = description.ParallelProjection;
            // Top is Y and bottom is Y + Height, so y grows downward: 0,0,800,600 gives 0.0025,
            // about -0.00333, -1 and 1, mapping (0,0) to clip (-1,1).
            Projection = CalcParallelProj(p.X, p.X + p.Width, p.Y + p.Height, p.Y);
        }

        private static float[] CalcParallelProj(float left, float right, float bottom, float top)
        {
            var m = new float[4];
            var dy = top - bottom;
            var dx = right - left;

            m[0] = 2.0f / dx;
            m[1] = 2.0f / dy;
            m[2] = -(right + left) / dx;
            m[3] = -(top + bottom) / dy;
            return m;
        }
    }
}
