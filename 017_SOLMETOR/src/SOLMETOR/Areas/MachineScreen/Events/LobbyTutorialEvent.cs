/*
 * Event message carrying a single Show flag, fixed at construction and read-only to subscribers.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.MachineScreen.Events {
    internal class LobbyTutorialEvent : IEvent {
        public bool Show { get; private set; }

        public LobbyTutorialEvent(bool show) {
            Show = show;
        }
    }
}
