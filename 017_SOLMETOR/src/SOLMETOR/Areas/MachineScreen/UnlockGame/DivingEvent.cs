/*
 * Wraps another event, fixed at construction and exposed read-only through Event, so it can travel
 * as a diving event.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.MachineScreen.UnlockGame
{
    public class DivingEvent : IEvent
    {
        private IEvent _sharing;

        public IEvent Event
        {
            get { return _sharing; }
        }

        public DivingEvent(IEvent e)
        {
            _sharing = e;
        }
    }
}
