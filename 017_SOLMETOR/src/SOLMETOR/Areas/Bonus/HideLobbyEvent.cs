using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.Bonus
{
    /// <summary>
    /// Event to trigger hiding the lobby.
    /// </summary>
    public class HideLobbyEvent : IEvent
    {
    }
}
