namespace BRITEVEX.Shared.ReelsMachine.SoundEngine.Model
{
    /// <summary>
    /// Ids of the sounds the reels play.
    /// </summary>
    public static class SheduledSoundIdRef
    {
        public const string CollectFreespins = "collect_freespins";
    }
}
