/*
 * Internal bonus game actions numbered 0 to 2: start, choose, and cancel restore.
 */
namespace BRITEVEX.Shared.API.Model.GameNRE
{
    internal enum BonusAction
    {
        BonusGameStart,
        BonusGameChoose,
        CancelBonusRestore
    }
}
