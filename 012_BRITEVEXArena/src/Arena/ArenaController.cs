namespace BRITEVEX.Arena.Arena
{
    /// <summary>
    /// The arena (lobby) screen itself is the game's LobbyController; this names the places the
    /// lobby is entered from.
    /// </summary>
    public class ArenaController
    {
        public enum Source
        {
            LaunchArena,
            EnterToLobby
        }
    }
}
