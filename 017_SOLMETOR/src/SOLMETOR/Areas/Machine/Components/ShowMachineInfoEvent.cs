/*
 * An IEvent with no data; only its type carries meaning.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ShowMachineInfoEvent : IEvent
    {
    }
}
