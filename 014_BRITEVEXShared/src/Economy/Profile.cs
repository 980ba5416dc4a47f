namespace BRITEVEX.Shared.Economy
{
    /// <summary>
    /// The player's profile; CouponMultiplier is null when the server gives coupons no multiplier.
    /// </summary>
    public class Profile
    {
        public int? CouponMultiplier;
    }
}
