/*
 * Event with no data, so publishing it is the whole signal.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.MachineScreen.Events
{
    internal class UpdateGameFeatureEvent : IEvent { }
}
