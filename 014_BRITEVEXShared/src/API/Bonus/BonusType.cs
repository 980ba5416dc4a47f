/*
 * Kinds of bonus that the bonus APIs take. SpinMuchBonus, MEGA_COINS and Bonanza are aliases equal
 * to MegaBonus, and SpinOfFortune equals GoldenBonus.
 */
namespace BRITEVEX.Shared.API.Bonus
{
    public enum BonusType
    {
        SpecialBonus,
        MegaBonus,
        RespinMegaBonus,
        GoldenBonus,
        LottoBonus,
        Compensation,
        Promotional,
        VipDrop,
        BountyBountyPrize,
        Undefined,
        SpinMuchBonus = MegaBonus,
        MEGA_COINS = MegaBonus,
        Bonanza = MegaBonus,
        SpinOfFortune = GoldenBonus
    }
}
