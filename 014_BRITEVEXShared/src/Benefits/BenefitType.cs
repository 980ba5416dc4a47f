/*
 * Benefit kinds numbered 0 to 2 by position; IBenefitContainer takes an array of them.
 */
namespace BRITEVEX.Shared.Benefits
{
    public enum BenefitType
    {
        ThreeHrPower,
        CollectAll,
        TRSocialStatusSoints,
    }
}
