/*
 * Defines the base for one unit of per-frame work. Do runs it with the frame's GameTime. PassOrder
 * and Active are plain stored values that raise OrderChanged or ActiveChanged only when the value
 * actually changes.
 */
using System;

namespace Evtero
{
    public abstract class AbstractPass
    {
        private bool _active;

        private int _order;

        public abstract void Do(GameTime time);

        public int PassOrder
        {
            get { return _order; }
            set
            {
                // Assigning the current order again returns early, so listeners never see an event
                // for a no-op.
                if (_order == value)
                {
                    return;
                }
                _order = value;

                var orderChanged = OrderChanged;
                if (orderChanged != null)
                {
                    orderChanged();
                }
            }
        }

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value)
                {
                    return;
                }
                _active = value;

                var activeChanged = ActiveChanged;
                if (activeChanged != null)
                {
                    activeChanged();
                }
            }
        }

        public event Action OrderChanged;
        public event Action ActiveChanged;

        protected AbstractPass()
        {
            // Passes start active. _active begins false, so this assignment goes through the
            // setter's change path, but no handler can be attached while the base constructor
            // runs.
            Active = true;
        }
    }
}
