/*
 * Event with no payload. Its private constructor leaves the Default instance, typed as IEvent, as
 * the only one.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Controllers.Events
{
    public class GameCompleteEvent : IEvent
    {
        GameCompleteEvent()
        {
        }

        public static readonly IEvent Default = new GameCompleteEvent();
    }
}
