/*
 * An event type with no members of its own that inherits everything from
 * ProcessFastSwitchGameEvent.
 */
using Core.Settings;
using Core.Controllers.Infra.Events;
using Core.Utils;

namespace SOLMETOR.Controllers.Game { 
    public class FastSwitchGameEvent : ProcessFastSwitchGameEvent {
     
    }
}
