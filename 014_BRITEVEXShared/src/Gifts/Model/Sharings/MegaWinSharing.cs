namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  Mega win
    /// </summary>
    public class MegaWinSharing : SharingBase
    {
        public MegaWinSharing(double coins)
        {
            // Only the coin amount is assigned here. GameId keeps its default value of 0.
            Coins = coins;
        }

        /// <summary>
        /// Gets the sharing event
        /// </summary>
        public override SharingEvent Event
        {
            get { return SharingEvent.MegaWin; }
        }

        /// <summary>
        /// Gets the coins
        /// </summary>
        public double Coins { get; private set; }

        /// <summary>
        /// Gets the game id
        /// </summary>
        public int GameId { get; private set; }
    }
}
