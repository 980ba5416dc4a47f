/*
 * Event with no payload. Only its shared Default instance, exposed as IEvent, can be created.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Controllers.Events
{
    public class LogoutResult : IEvent
    {
        public static readonly IEvent Default = new LogoutResult();

        LogoutResult()
        {
        }
    }
}
