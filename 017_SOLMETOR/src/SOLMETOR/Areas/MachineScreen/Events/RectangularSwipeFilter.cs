/*
 * Touch filter that accepts only swipe events whose touch location falls inside one of the base
 * class's rectangles, and rejects every other event type.
 */
using System;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common;

namespace SOLMETOR.Areas.MachineScreen.Events
{
    internal class RectangularSwipeFilter : RectangularTouchFilter
    {
        private static readonly Random Rand = new Random();

        /// <summary>
        /// The base constructor gets a four-digit string built from a number between 0 and 999, for
        /// example 42 becomes "0042". Rand is one shared static instance, so two filters can still
        /// receive the same string.
        /// </summary>
        public RectangularSwipeFilter(Mode mode, params SceneObject[] objects ) 
            : base(mode, Rand.Next(1000).ToString("D4"), true, objects)
        {
        }

        public override bool FilterEvent(IEventListener listener, Event e)
        {
            var touchEvent = e as SwipeEvent;
            if (touchEvent != null) {
                foreach (var rect in Rects) {
                    if (rect.Contains(touchEvent.Touch.Location)) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
