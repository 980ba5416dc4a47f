/*
 * Accumulates draw calls and vertices during a frame and, at EndFrame, publishes the totals into
 * the Frame fields and resets the running counters.
 */
namespace Evtero.Graphics
{
    using System.Diagnostics;

    public struct FrameStatistic
    {
        public int FrameDrawCallsCount;
        public int FrameVerticesCount;

        public int DrawCallsCount;
        private int _verticesCount;

        /// <summary>
        /// Both methods vanish from callers built without PROFILE; with it, draws of 4 and 6
        /// vertices followed by EndFrame give FrameDrawCallsCount 2 and FrameVerticesCount 10.
        /// </summary>
        [Conditional("PROFILE")]
        public void DrawCall(int verticesCount)
        {
            this._verticesCount += verticesCount;
            DrawCallsCount++;
        }

        [Conditional("PROFILE")]
        public void EndFrame()
        {
            FrameDrawCallsCount = DrawCallsCount;
            FrameVerticesCount = _verticesCount;
            DrawCallsCount = 0;
            _verticesCount = 0;
        }
    }
}
