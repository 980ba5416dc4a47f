using BRITEVEX.Shared.API.Bonus;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// A bonus the game itself gives.
    /// </summary>
    public class SystemGiftItemModel : GiftListItemModel
    {
        public long BonusId;
        public BonusType BonusType;
        public SystemGiftBonusInfo BonusInfo;
    }
}
