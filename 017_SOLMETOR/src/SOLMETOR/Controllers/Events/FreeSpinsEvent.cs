/*
 * The free-spin events share an abstract base that holds a Count set once at construction.
 * OnFreeSpinEvent and AddFreeSpinEvent take the count from their caller. EndFreeSpinsEvent always
 * passes zero, so its Count carries no information.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Controllers.Events
{
    public abstract class FreeSpinsEvent : IEvent
    {
        public int Count { get; private set; }

        protected FreeSpinsEvent(int count)
        {
            Count = count;
        }
    }

    public class OnFreeSpinEvent : FreeSpinsEvent
    {
        public OnFreeSpinEvent(int count) : base(count)
        {
        }
    }

    public class AddFreeSpinEvent : FreeSpinsEvent
    {
        public AddFreeSpinEvent(int count) : base(count)
        {
        }
    }

    public class EndFreeSpinsEvent : FreeSpinsEvent
    {
        public EndFreeSpinsEvent() : base(0)
        {
        }
    }
}
