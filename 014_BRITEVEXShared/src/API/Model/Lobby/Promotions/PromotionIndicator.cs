/*
 * Indicator names that PromotionDataBase.HasIndicator compares exactly against the split
 * promotionIndicators list.
 */
namespace BRITEVEX.Shared.API.Model.Lobby.Promotions
{
    public class PromotionIndicator
    {
        public const string LevelUpShieldIndicator = "LEVEL_UP_SHIELD_INDICATOR";
        public const string LevelBlast = "LEVEL_BLAST";
    }
}
