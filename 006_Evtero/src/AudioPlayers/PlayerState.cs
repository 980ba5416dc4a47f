namespace Evtero.AudioPlayers
{
    public enum PlayerState
    {
        /// <summary>
        /// Disposed is terminal; a player in this state is not used again.
        /// </summary>
        Stopped,
        Playing,
        Paused,
        Disposed,
        /// <summary>
        /// A player that has not played yet, or was stopped, is ready to Play.
        /// </summary>
        Initial = Stopped
    }
}
