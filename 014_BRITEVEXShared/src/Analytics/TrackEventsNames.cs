namespace BRITEVEX.Shared.Analytics
{
    /// <summary>
    /// Names of the gift events passed to TrackGift.
    /// </summary>
    public static class TrackEventsNames
    {
        public const string Collect = "Collect";
        public const string TryCollect = "TryCollect";
        public const string CouponExpired = "CouponExpired";
    }
}
