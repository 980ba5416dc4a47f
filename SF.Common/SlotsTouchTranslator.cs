using System;
using Evtero;
using Evtero.Graphics;
using Evtero.Input;

namespace SF.Common
{
    /// <summary>
    /// The engine's translator with the game's gestures listening to every touch.
    /// </summary>
    public class SlotsTouchTranslator : TouchTranslator
    {
        public readonly GesturesGroup GesturesGroup = new GesturesGroup();

        public SlotsTouchTranslator(ITouchPanel touchPanel, RectangleF coordinateSystem, ViewPort viewPort) : base(touchPanel, coordinateSystem, viewPort)
        {
            TouchListenerGroup.TouchListeners.Add(GesturesGroup.LongTap.Listener);
        }
    }

    public class GesturesGroup
    {
        public readonly Gesture<LongTapGesture> LongTap = new Gesture<LongTapGesture>(new LongTapGesture(LongTapGesture.DefaultDuration, TapGesture.DefaultThreshold));
    }

    public class Gesture<T> where T : ITouchListener
    {
        public Gesture(T listener)
        {
            Listener = listener;
        }

        public T Listener { get; }
    }

    /// <summary>
    /// Fires LongTap on release when the touch was held at least Duration milliseconds and moved
    /// less than Threshold (a squared distance).
    /// </summary>
    public class LongTapGesture : ITouchListener
    {
        public const long DefaultDuration = 1000;

        private int _squareDistance;

        public long Duration;
        public int Threshold;

        public event Action<Touch> LongTap;

        public LongTapGesture(long duration, int threshold)
        {
            Duration = duration;
            Threshold = threshold;
        }

        public void Begin(Touch begin)
        {
            _squareDistance = 0;
        }

        public void Move(Touch begin, Touch move)
        {
            var dx = begin.Location.X - move.Location.X;
            var dy = begin.Location.Y - move.Location.Y;
            _squareDistance = Math.Max(_squareDistance, dx * dx + dy * dy);
        }

        public void End(Touch begin, Touch up)
        {
            if (_squareDistance < Threshold && up.Time - begin.Time >= Duration)
            {
                LongTap?.Invoke(begin);
            }
            _squareDistance = 0;
        }

        public void Cancel(Touch begin)
        {
            _squareDistance = 0;
        }
    }
}
