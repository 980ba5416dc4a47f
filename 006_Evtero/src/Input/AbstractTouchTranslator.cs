/*
 * Connects a touch panel to game code. It subscribes to the panel's events, maps every location
 * through the subclass's TranslatePoint while keeping each touch's time, and publishes the result
 * as an Event through Translated. Begin, move, end and cancel are also forwarded to
 * TouchListenerGroup after the event is raised, while pointer moves and wheel changes reach only
 * Translated. Assigning TouchPanel moves all handlers from the old panel to the new one.
 */
using System;
using Evtero.Events;

namespace Evtero.Input
{
    public abstract class AbstractTouchTranslator : Disposable
    {
        public event Action<Event> Translated;
        public readonly AbstractTouchListenerGroup TouchListenerGroup;

        private ITouchPanel _panel;

        protected AbstractTouchTranslator(ITouchPanel panel)
        {
            TouchPanel = panel;
            TouchListenerGroup = new AbstractTouchListenerGroup();
        }

        protected abstract Point TranslatePoint(Point point);

        /// <summary>
        /// Each handler on Translated receives every translated event before the listener group
        /// sees the touches.
        /// </summary>
        protected void DoTranslate(Event ev)
        {
            if (Translated != null)
            {
                Translated(ev);
            }
        }

        /// <summary>
        /// The translated touch, not the raw one, goes to both Translated and the listeners, so
        /// gestures work in game coordinates.
        /// </summary>
        private void OnBegin(Touch beginTouch)
        {
            var t = new Touch(TranslatePoint(beginTouch.Location), beginTouch.Time);
            DoTranslate(new TouchEvent(t));
            TouchListenerGroup.Begin(t);
        }

        /// <summary>
        /// Both the starting touch and the current touch are translated again on every move,
        /// because the panel supplies raw positions each time.
        /// </summary>
        private void OnMove(Touch beginTouch, Touch moveTouch)
        {
            var t1 = new Touch(TranslatePoint(beginTouch.Location), beginTouch.Time);
            var t2 = new Touch(TranslatePoint(moveTouch.Location), moveTouch.Time);
            DoTranslate(new MoveEvent(t1, t2));
            TouchListenerGroup.Move(t1, t2);
        }

        private void OnEnd(Touch beginTouch, Touch upTouch)
        {
            var t1 = new Touch(TranslatePoint(beginTouch.Location), beginTouch.Time);
            var t2 = new Touch(TranslatePoint(upTouch.Location), upTouch.Time);
            DoTranslate(new UpEvent(t1, t2));
            TouchListenerGroup.End(t1, t2);
        }

        private void OnCancel(Touch beginTouch)
        {
            var t = new Touch(TranslatePoint(beginTouch.Location), beginTouch.Time);
            DoTranslate(new CancelTouchEvent(t));
            TouchListenerGroup.Cancel(t);
        }

        private void OnPointerMove(Touch touch)
        {
            var t = new Touch(TranslatePoint(touch.Location), touch.Time);
            DoTranslate(new PointerMoveEvent(t));
        }

        private void OnWheelChanged(Touch touch, Direction direction, float wheelDelta)
        {
            var t = new Touch(TranslatePoint(touch.Location), touch.Time);
            DoTranslate(new WheelEvent(t, direction, wheelDelta));
        }

        public ITouchPanel TouchPanel
        {
            get { return _panel; }
            // Unhooking the old panel first keeps the translator from receiving events twice, or
            // from a panel it no longer uses. Setting null only detaches.
            set
            {
                if (_panel != null)
                {
                    _panel.Down -= OnBegin;
                    _panel.Move -= OnMove;
                    _panel.Up -= OnEnd;
                    _panel.Cancel -= OnCancel;
                    _panel.WheelChanged -= OnWheelChanged;
                    _panel.PointerMoved -= OnPointerMove;
                }

                _panel = value;

                if (_panel != null)
                {
                    _panel.Down += OnBegin;
                    _panel.Move += OnMove;
                    _panel.Up += OnEnd;
                    _panel.Cancel += OnCancel;
                    _panel.WheelChanged += OnWheelChanged;
                    _panel.PointerMoved += OnPointerMove;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the panel only when disposing is true, after which the panel no longer
            // holds this translator's handlers.
            if (disposing)
            {
                if (_panel != null)
                {
                    _panel.Down -= OnBegin;
                    _panel.Move -= OnMove;
                    _panel.Up -= OnEnd;
                    _panel.Cancel -= OnCancel;
                    _panel.WheelChanged -= OnWheelChanged;
                    _panel.PointerMoved -= OnPointerMove;
                }
            }
        }
    }
}
