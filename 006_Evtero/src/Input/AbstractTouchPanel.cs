/*
 * Gives touch-panel implementations a base that turns their Do calls into events. Events are
 * raised only while IsEnabled is true, and a new panel starts enabled. Subclasses report input by
 * calling the Do methods, and each subscriber receives the matching event.
 */
using System;

namespace Evtero.Input
{
    public abstract class AbstractTouchPanel : Disposable, ITouchPanel
    {
        public event Action<Touch> Down;
        public event Action<Touch, Touch> Move;
        public event Action<Touch, Touch> Up;
        public event Action<Touch> Cancel;
        public event Action<Touch> PointerMoved;
        public event Action<Touch, Direction, float> WheelChanged; 

        protected AbstractTouchPanel()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        public void DoDown(Touch t)
        {
            RaiseEvent(Down, t);
        }

        public void DoMove(Touch t1, Touch t2)
        {
            RaiseEvent(Move, t1, t2);
        }

        public void DoUp(Touch t1, Touch t2)
        {
            RaiseEvent(Up, t1, t2);
        }

        public void DoPointerMove(Touch t)
        {
            RaiseEvent(PointerMoved, t);
        }

        /// <summary>
        /// Uses the same enabled and null checks as RaiseEvent, written inline because no overload
        /// takes this three-argument signature.
        /// </summary>
        public void DoWheelChanged(Touch t1, Direction direction, float wheelDelta)
        {
            if (IsEnabled)
            {
                if (WheelChanged != null)
                {
                    WheelChanged(t1, direction, wheelDelta);
                }
            }
        }

        public void DoCancel(Touch t1)
        {
            RaiseEvent(Cancel, t1);
        }

        /// <summary>
        /// The event's delegate is passed in by value, so the null check and the call use the same
        /// snapshot even if subscribers change in between.
        /// </summary>
        private void RaiseEvent(Action<Touch> handler, Touch touch)
        {
            if (IsEnabled)
            {
                if (handler != null)
                {
                    handler(touch);
                }
            }
        }

        private void RaiseEvent(Action<Touch, Touch> handler, Touch touch1, Touch touch2)
        {
            if (IsEnabled)
            {
                if (handler != null)
                {
                    handler(touch1, touch2);
                }
            }
        }
    }
}
