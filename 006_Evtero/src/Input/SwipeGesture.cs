/*
 * Recognizes a swipe from one touch sequence and reports its direction through Swipe. Move feeds
 * frame-to-frame deltas into a median filter, and it cancels the gesture if the filtered direction
 * ever changes. End fires Swipe when the straight-line distance from start to release beats a
 * minimum speed scaled by the given dimension. Begin and Cancel reset all state, and Move and End
 * do nothing unless Begin has been seen since the last reset.
 */
using System;
using Evtero.Dev;
using Evtero.Utils;

namespace Evtero.Input
{
    public class SwipeGesture : ITouchListener
    {
        /// <summary>
        /// The fraction of the dimension per second that counts as a swipe. It is read only in the
        /// constructor, so a later change affects only gestures created afterwards.
        /// </summary>
        public static float NormalizedTargetSwipeSpeed = 0.25f;

        [Flags]
        private enum State
        {
            None = 0,
            Begin = 1,
            Move = 2,
        }

        private readonly MedianFilter _medianFilter;
        private readonly float _unitsPerMs;

        private SwipeDirection _prevDirection;
        private Point _prevLocation;
        private long _beginTime;
        private State _state;

        public Action<Touch, SwipeDirection> Swipe;

        public SwipeGesture(float dimension)
        {
            _medianFilter = new MedianFilter(10, 30);
            var targetSpeed = dimension*NormalizedTargetSwipeSpeed;
            // Converts the speed to units per millisecond: a dimension of 800 gives 200 units per
            // second, or 0.2 per ms.
            _unitsPerMs = targetSpeed/1000.0f;
        }

        public void Begin(Touch begin)
        {
            Cancel(null);
            _beginTime = begin.Time;
            _prevLocation = begin.Location;
            _state = State.Begin;
        }

        public void Move(Touch begin, Touch move)
        {
            if ((_state & State.Begin) != 0)
            {
                if ((_state & State.Move) == 0)
                {
                    // The timer restarts at the first movement, so a finger that rests before
                    // moving does not lower the measured speed.
                    _beginTime = move.Time;
                    _state |= State.Move;
                }
                // Each delta is the previous position minus the current one, so a finger moving
                // left gives a positive dx, which GetDirection maps to Left.
                var dx = _prevLocation.X - move.Location.X;
                var dy = _prevLocation.Y - move.Location.Y;
                _prevLocation = move.Location;

                _medianFilter.AddValue(new Vector2D(dx, dy));

                Vector2D v;
                if (_medianFilter.GetValue(out v))
                {
                    var d = GetDirection(v.X, v.Y);

                    // The first filtered direction is only remembered; later ones are compared
                    // with it.
                    if (_prevDirection == SwipeDirection.Unknown)
                    {
                        _prevDirection = d;
                        return;
                    }

                    if (_prevDirection != d)
                    {
                        Log.WriteLine("swipe cancelling");
                        Cancel(null);
                    }
                }
            }
        }

        private SwipeDirection GetDirection(float dx, float dy)
        {
            var absDx = dx < 0 ? -dx : dx;
            var absDy = dy < 0 ? -dy : dy;

            // When the two magnitudes are equal, or both are zero, the previous direction is
            // returned unchanged.
            var direction = _prevDirection;
            if (absDx > absDy)
            {
                if (dx > 0)
                {
                    direction = SwipeDirection.Left;
                }
                else if (dx < 0)
                {
                    direction = SwipeDirection.Right;
                }
            }
            else if (absDx < absDy)
            {
                if (dy > 0)
                {
                    direction = SwipeDirection.Up;
                }
                else if (dy < 0)
                {
                    direction = SwipeDirection.Down;
                }
            }
            return direction;
        }

        public void End(Touch begin, Touch up)
        {
            if ((_state & State.Begin) != 0)
            {
                var dx = begin.Location.X - up.Location.X;
                var dy = begin.Location.Y - up.Location.Y;
                var d = GetDirection(dx, dy);
                var deltatime = up.Time - _beginTime;
                if (deltatime > 0)
                {
                    // For example, at 0.2 units per ms over 300 ms the finger must travel more
                    // than 60 units. The comparison uses squares to avoid a square root, so the
                    // test is against 3600.
                    var requiredDistance = _unitsPerMs * deltatime;
                    var squareDistance = dx*dx + dy*dy;
                    if (squareDistance > requiredDistance*requiredDistance)
                    {
                        Log.WriteLine("swipe direction {0}", d);
                        if (Swipe != null)
                        {
                            Swipe(begin, d);
                        }
                    }
                }
            }
            // Resets after End whether or not a swipe fired.
            Cancel(null);
        }

        public void Cancel(Touch touch)
        {
            _state = State.None;
            _prevDirection = SwipeDirection.Unknown;
            _medianFilter.Reset();
        }
    }
}
