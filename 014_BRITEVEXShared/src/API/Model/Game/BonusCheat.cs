/*
 * Bonus cheat modes; Disabled and NoCheating both equal None, which is 0.
 */
namespace BRITEVEX.Shared.API.Model.Game
{
    public enum BonusCheat
    {
        None,
        WinBonusRound,
        Disabled = None,
        NoCheating = None
    }
}
