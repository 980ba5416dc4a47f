namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    /// The contest win sharing.
    /// </summary>
    public class ContestWinSharing: SharingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContestWinSharing"/> class.
        /// </summary>
        /// <param name="place">
        /// The place.
        /// </param>
        /// <param name="totalPlayers">
        /// The total players.
        /// </param>
        /// <param name="coins">
        /// The coins.
        /// </param>
        public ContestWinSharing(int place, int totalPlayers, double coins)
        {
            // Place and TotalPlayers are not checked against each other. A place larger than the
            // number of players is accepted.
            this.Place = place;
            this.TotalPlayers = totalPlayers;
            this.Coins = coins;
        }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            get 
            {
                // Only a strictly positive coin amount counts as a win. For example, 0 coins
                // reports TournamentLose whatever the place. Coins has a public setter, so the
                // event can change after construction.
                return Coins > 0 ? SharingEvent.TournamentWin : SharingEvent.TournamentLose; 
            }
        }

        /// <summary>
        /// Gets or sets the place.
        /// </summary>
        public int Place { get; set; }

        /// <summary>
        /// Gets or sets the total players.
        /// </summary>
        public int TotalPlayers { get; set; }

        /// <summary>
        /// Gets or sets the coins.
        /// </summary>
        public double Coins { get; set; }
    }
}
