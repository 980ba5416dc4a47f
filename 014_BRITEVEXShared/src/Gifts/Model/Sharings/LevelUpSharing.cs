namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  LevelUpSharing
    /// </summary>
    public class LevelUpSharing: SharingBase
    {
        /// <summary>
        /// Gets the level
        /// </summary>
        public long Level { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LevelUpSharing"/> class.
        /// </summary>
        /// <param name="level">The level</param>
        /// <param name="coins">The coins</param>
        public LevelUpSharing(long level, double coins)
        {
            // Level and coins are stored unchecked. A level of 0 or a negative coin amount is
            // accepted.
            this.Level = level;
            this.Coins = coins;
        }

        /// <summary>
        /// Gets the sharing event
        /// </summary>
        public override SharingEvent Event
        {
            // The event is fixed whatever the level reached.
            get { return SharingEvent.LevelUp; }
        }

        /// <summary>
        /// Coins
        /// </summary>
        public double Coins { get; private set; }
    }
}
