namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  Bonus game sharing model
    /// </summary>
    public class BonusGameSharing : SharingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BonusGameSharing"/> class.
        /// </summary>
        /// <param name="gameName">The game name</param>
        /// <param name="coins">The coins</param>
        /// <param name="gameId">The game id</param>
        /// <param name="iconId">The icon id</param>
        public BonusGameSharing(string gameName, double coins, int gameId, int? iconId = null)
        {
            // All values are stored unchecked.
            GameName = gameName;
            Coins = coins;
            GameId = gameId;
            // A null iconId means no icon was supplied, and it stays null.
            IconId = iconId;
        }

        /// <summary>
        /// Gets the game id
        /// </summary>
        public int GameId { get; private set; }

        /// <summary>
        /// Gets the game name
        /// </summary>
        public string GameName { get; private set; }

        /// <summary>
        /// Gets the icon id
        /// </summary>
        public int? IconId { get; private set; }

        /// <summary>
        /// Gets the coins
        /// </summary>
        public double Coins { get; private set; }

        /// <summary>
        /// Gets the sharing event
        /// </summary>
        public override SharingEvent Event
        {
            // The event is fixed whatever the coin amount.
            get { return SharingEvent.BonusGame; }
        }
    }
}
