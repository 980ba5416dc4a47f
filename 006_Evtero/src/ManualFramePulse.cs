/*
 * A frame pulse driven by explicit Pulsate calls. It forwards the frame time, scaled by its own
 * TimeScale, to FramePulsate, and skips a call whose frameUid equals the last one. With no
 * subscribers it returns before recording the id, and an id of 0 is skipped until another id has
 * been seen.
 */
using System;

namespace Evtero
{
    public class ManualFramePulse : IManualFramePulse
    {
        private uint _frameUid;

        public event Action<float> FramePulsate;

        public ManualFramePulse()
        {
            TimeScale = 1;
        }

        public float TimeScale { get; set; }

        public void Pulsate(uint frameUid, float frameTime)
        {
            var pulsate = FramePulsate;
            if (pulsate == null)
            {
                return;
            }

            if (frameUid == _frameUid)
            {
                return;
            }

            _frameUid = frameUid;

            pulsate(frameTime * TimeScale);
        }
    }
}
