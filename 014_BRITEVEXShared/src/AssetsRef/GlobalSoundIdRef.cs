namespace BRITEVEX.Shared.AssetsRef
{
    /// <summary>
    /// Ids of the interface sounds played anywhere in the app.
    /// </summary>
    public static class GlobalSoundIdRef
    {
        public const string CollectGift = "collect_gift";
    }
}
