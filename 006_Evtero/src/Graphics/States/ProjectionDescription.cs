namespace Evtero.Graphics.States
{
    /// <summary>
    /// ParallelProjection is the area of the scene mapped onto the target.
    /// </summary>
    public struct ProjectionDescription
    {
        public static readonly ProjectionDescription Parallel = new ProjectionDescription { ParallelProjection = new RectangleF(0, 0, 1, 1) };

        public RectangleF ParallelProjection;

        public static ProjectionDescription TwoDimensional(float x, float y, float width, float height)
        {
            return new ProjectionDescription { ParallelProjection = new RectangleF(x, y, width, height) };
        }

        public static ProjectionDescription TwoDimensional(RectangleF rectangle)
        {
            return new ProjectionDescription { ParallelProjection = rectangle };
        }
    }
}
