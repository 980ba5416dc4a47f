namespace BRITEVEX.Shared.API.Model.Gifts
{
    /// <summary>
    /// Collect takes a friend's coupon from the coupon server; Use gains it on the game server.
    /// </summary>
    public enum CollectCouponType
    {
        Collect,
        Use
    }

    public enum CollectCouponResultType
    {
        Collected,
        Used,
        AlreadyCollected,
        CouponMaintenance
    }

    /// <summary>
    /// Status is true when the coupon was taken; Result tells how and carries what the server
    /// answered.
    /// </summary>
    public class CollectCouponResponse
    {
        public bool Status;
        public CollectCouponResult Result;
    }

    public class CollectCouponResult
    {
        public CollectCouponResultType Type;
        public CollectedCouponInfo Coupon;
        public GainResponse Gain;
    }
}
