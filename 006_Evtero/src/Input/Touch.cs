/*
 * Defines the immutable touch sample, which is a location with a timestamp. It also defines a
 * listener group that passes each begin, move, end and cancel callback to every listener in its
 * list, in list order. The list is public and can be changed directly, and the group itself
 * implements ITouchListener, so groups can be nested.
 */
using System.Collections.Generic;

namespace Evtero.Input
{
    public class Touch
    {
        public readonly Point Location;
        public readonly long Time;

        public Touch(Point position, long time)
        {
            Time = time;
            Location = position;
        }

        public override string ToString()
        {
            // Only the location is printed; the time is left out.
            return string.Format("Touch:  (" + Location.X + "," + Location.Y + ")");
        }
    }

    public class AbstractTouchListenerGroup : ITouchListener
    {
        public readonly List<ITouchListener> TouchListeners;

        public AbstractTouchListenerGroup()
        {
            TouchListeners = new List<ITouchListener>();
        }

        public void Begin(Touch begin)
        {
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = 0; i < TouchListeners.Count; i++)
            {
                // Count is reread on each pass, so a listener appended during dispatch is also
                // called in the same pass.
                TouchListeners[i].Begin(begin);
            }
        }

        public void Move(Touch begin, Touch move)
        {
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = 0; i < TouchListeners.Count; i++)
            {
                TouchListeners[i].Move(begin, move);
            }
        }

        public void End(Touch begin, Touch up)
        {
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = 0; i < TouchListeners.Count; i++)
            {
                TouchListeners[i].End(begin, up);
            }
        }

        public void Cancel(Touch begin)
        {
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = 0; i < TouchListeners.Count; i++)
            {
                TouchListeners[i].Cancel(begin);
            }
        }
    }
}
