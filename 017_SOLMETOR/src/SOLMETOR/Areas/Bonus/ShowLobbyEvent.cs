using Core.Controllers.Infra.Events;

namespace SOLMETOR.Areas.Bonus
{
    /// <summary>
    /// Event to trigger showing the lobby.
    /// </summary>
    public class ShowLobbyEvent : IEvent
    {
    }
}
