/*
 * Wraps another event together with a ViaRoot flag, both fixed at construction and exposed
 * read-only, so the inner event can travel as a bubbling event.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.MachineScreen.UnlockGame
{
    public class BubblingEvent : IEvent
    {
        private IEvent _sharing;
        public bool ViaRoot { get; private set; }

        public IEvent Event
        {
            get { return _sharing; }
        }

        public BubblingEvent(IEvent e, bool viaRoot = false)
        {
            _sharing = e;
            ViaRoot = viaRoot;
        }
    }
}
