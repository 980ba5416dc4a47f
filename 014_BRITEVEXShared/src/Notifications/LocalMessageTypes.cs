/*
 * Local message kinds, numbered 0 to 5 in the declared order, so reordering them changes their
 * values.
 */
namespace BRITEVEX.Shared.Notifications
{
    public enum LocalMessageTypes
    {
        PlayLottoBonus,
        LastChancePlayLottoBonus,
        CollectSpecialBonusNow,
        BoosterTakeAdvantage,
        CollectStarDiceBonusNow,
        ReturnToGame
    }
}
