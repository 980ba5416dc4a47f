/*
 * Event with no payload. Its private constructor means the shared Default instance is the only one
 * that exists.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Controllers.Events
{
    public class BonusCheatEvent : IEvent
    {
        BonusCheatEvent()
        {
        }

        public static readonly BonusCheatEvent Default = new BonusCheatEvent();
    }
}
