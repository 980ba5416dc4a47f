/*
 * Event message carrying a single IsLocked flag, fixed in the constructor and read-only to
 * subscribers.
 */
using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.MachineScreen.Events {
    internal class GameInfoPanelEvent : IEvent {
        public bool IsLocked { get; private set; }

        public GameInfoPanelEvent(bool value) {
            IsLocked = value;
        }
    }
}
