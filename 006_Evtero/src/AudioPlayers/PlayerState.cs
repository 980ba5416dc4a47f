namespace Evtero.AudioPlayers
{
    public enum PlayerState
    {
        /// <summary>
        /// A player that has not played yet is ready to Play; a stopped one never returns here.
        /// </summary>
        Initial,
        Stopped,
        Playing,
        Paused,
        /// <summary>
        /// Disposed is terminal; a player in this state is not used again.
        /// </summary>
        Disposed,
        PlayReady = Initial,
        Finished = Stopped,
        Play = Playing
    }
}
