using Evtero;

namespace ReelsEngine
{
    /// <summary>
    /// Keeps the frame times of the last given number of frames and their sum.
    /// </summary>
    public class FrameCounter
    {
        private readonly float[] _frameTimes;
        private int _next;
        private float _sum;

        public FrameCounter(int frames)
        {
            _frameTimes = new float[frames];
        }

        public void Update(GameTime time)
        {
            var frameTime = (float)time.ElapsedTime.TotalMilliseconds;
            _sum += frameTime - _frameTimes[_next];
            _frameTimes[_next] = frameTime;
            _next = (_next + 1) % _frameTimes.Length;
        }
    }
}
