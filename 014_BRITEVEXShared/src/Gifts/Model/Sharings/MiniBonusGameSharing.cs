namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  MiniBonusGameSharing
    /// </summary>
    public class MiniBonusGameSharing: SharingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MiniBonusGameSharing"/> class.
        /// </summary>
        /// <param name="coins">The coins</param>
        /// <param name="gameName">The game name</param>
        /// <param name="gameId">The game Id</param>
        public MiniBonusGameSharing(long coins, string gameName, int gameId)
        {
            // Coins arrives as a long and is stored as a double. Values above 2^53 lose precision.
            this.Coins = coins;
            this.GameName = gameName;
            // The game name and id are stored unchecked; a null name passes through.
            this.GameId = gameId;
        }

        /// <summary>
        /// Gets the sharing event
        /// </summary>
        public override SharingEvent Event
        {
            get { return SharingEvent.MiniBonusGame; }
        }

        /// <summary>
        /// Gets the coins
        /// </summary>
        public double Coins { get; private set; }

        /// <summary>
        /// Gets the game name
        /// </summary>
        public string GameName { get; private set; }

        /// <summary>
        /// Gets the game id
        /// </summary>
        public int GameId { get; private set; }
    }
}
