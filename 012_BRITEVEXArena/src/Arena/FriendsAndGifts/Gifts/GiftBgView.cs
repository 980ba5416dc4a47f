namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// A gifts list row drawn on a striped background; Odd picks the stripe.
    /// </summary>
    public class GiftBgView
    {
        public bool Odd;
    }
}
