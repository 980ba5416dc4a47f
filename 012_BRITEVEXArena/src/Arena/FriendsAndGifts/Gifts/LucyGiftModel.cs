using System;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// The house gift that is ready once a day; Collected is raised when the player collects it.
    /// </summary>
    public class LucyGiftModel : GiftBgView
    {
        public Action Collected;
        public bool IsCollected;
        public bool IsSpecial;
        public double AmountInCoins;
        public BRITEVEX.Shared.API.Model.Gifts.CouponType Type = BRITEVEX.Shared.API.Model.Gifts.CouponType.Coins;

        public void FireProcess()
        {
            Collected?.Invoke();
        }
    }
}
