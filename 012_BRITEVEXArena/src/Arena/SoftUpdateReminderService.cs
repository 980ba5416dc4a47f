namespace BRITEVEX.Arena.Arena
{
    /// <summary>
    /// The optional-update reminder; the lobby shows the soft update popup itself.
    /// </summary>
    public class SoftUpdateReminderService
    {
    }
}
