/*
 * Reports a tap when a touch ends without having moved far from where it began. Move keeps the
 * largest squared distance seen so far, and End compares it with Threshold, so a Threshold of 200
 * allows about 14 units. Only Move samples count; the release position itself is not measured.
 */
using System;

namespace Evtero.Input
{
    public class TapGesture : ITouchListener
    {
        public static int DefaultThreshold = 200;

        private int _squareDistance;

        public int Threshold;

        public event Action<Touch> Tap;

        public TapGesture(int treshold)
        {
            Threshold = treshold;
        }

        public void Begin(Touch begin)
        {
        }

        public void Move(Touch begin, Touch move)
        {
            var dx = begin.Location.X - move.Location.X;
            var dy = begin.Location.Y - move.Location.Y;
            var d = dx*dx + dy*dy;
            if (d > _squareDistance)
            {
                _squareDistance = d;
            }
        }

        public void End(Touch begin, Touch end)
        {
            if (_squareDistance < Threshold)
            {
                if (Tap != null)
                {
                    Tap(begin);
                }
            }
            Cancel(null);
        }

        public void Cancel(Touch begin)
        {
            _squareDistance = 0;
        }
    }
}
