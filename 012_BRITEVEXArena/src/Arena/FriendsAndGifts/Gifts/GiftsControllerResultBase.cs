using BRITEVEX.Shared.API.Model.Gifts;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// How the gifts page closed.
    /// </summary>
    public abstract class GiftsControllerResultBase
    {
    }

    /// <summary>
    /// The gifts page closed normally, with the coupons collected while it was open.
    /// </summary>
    public class GiftsControllerResult : GiftsControllerResultBase
    {
        public GiftsControllerResult(Coupon[] collectedCoupons)
        {
            CollectedCoupons = collectedCoupons;
        }

        public Coupon[] CollectedCoupons { get; }
    }

    /// <summary>
    /// The gifts page could not load.
    /// </summary>
    public class GiftsControllerErrorResult : GiftsControllerResultBase
    {
    }
}
