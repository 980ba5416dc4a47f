/*
 * Sizes start at 1, so the default value 0 matches no size.
 */
namespace BRITEVEX.Shared.Payments.Model
{
    public enum ScreenResolutionType
    {
        Small = 1,
        Medium = 2,
        Big = 3
    }
}
