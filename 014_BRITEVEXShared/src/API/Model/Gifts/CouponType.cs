/*
 * Coupon kinds numbered from 1, so 0 has no name; FreeSpin equals Spins5.
 */
namespace BRITEVEX.Shared.API.Model.Gifts
{
    public enum CouponType
    {
        Coins = 1,
        Spins5 = 2,
        Spins10 = 3,
        FreeSpin = Spins5,
        System = 4,
        Friend = 5
    }
}
