/*
 * The two popup outcomes: BackToGame is 0 and the default, and TryAgain is 1.
 */
namespace BRITEVEX.Shared.Payments.View
{
    public enum ReplayBonusPopupResult
    {
        BackToGame = 0,
        TryAgain = 1
    }
}
