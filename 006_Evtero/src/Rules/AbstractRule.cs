/*
 * Base predicate over events; Reset, a no-op by default, clears per-rule state.
 */
using Evtero.Events;

namespace Evtero.Rules
{
    public abstract class AbstractRule
    {
        public abstract bool Test(Event ev);

        public virtual void Reset()
        {

        }
    }
}
