/*
 * Touch and pointer input: every event has a matching Do method with the same arguments, Move and
 * Up carry two touches, WheelChanged adds a direction and a float delta, and IsEnabled can be read
 * and set.
 */
using System;

namespace Evtero.Input
{
    public interface ITouchPanel
    {
        event Action<Touch> Down;
        event Action<Touch, Touch> Move;
        event Action<Touch, Touch> Up;
        event Action<Touch> Cancel;
        event Action<Touch> PointerMoved;
        event Action<Touch, Direction, float> WheelChanged;

        bool IsEnabled { get; set; }
        
        void DoDown(Touch t);
        void DoMove(Touch t1, Touch t2);
        void DoUp(Touch t1, Touch t2);
        void DoPointerMove(Touch t);
        void DoWheelChanged(Touch t1, Direction direction, float wheelDelta);
        void DoCancel(Touch t1);
    }
}
