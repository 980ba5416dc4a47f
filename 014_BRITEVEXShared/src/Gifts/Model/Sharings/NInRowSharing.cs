namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    using System;

    /// <summary>
    ///  NInRowSharing
    /// </summary>
    public class NInRowSharing : SharingBase
    {
        /// <summary>
        ///  The sharing event
        /// </summary>
        private readonly SharingEvent _sharingEvent;

        /// <summary>
        ///  The number of rows
        /// </summary>
        private readonly int _rows;

        /// <summary>
        /// Initializes a new instance of the <see cref="NInRowSharing"/> class.
        /// </summary>
        /// <param name="coins">The coins</param>
        /// <param name="subgameId">The subgame id</param>
        /// <param name="iconId">The icon id</param>
        /// <param name="rows">The rows</param>
        public NInRowSharing(long coins, int subgameId, int iconId, int rows)
        {
            // Coins arrives as a long and is stored as a double. Values above 2^53 lose precision.
            this.Coins = coins;
            this.SubgameId = subgameId;
            this.IconId = iconId;
            // Rows is read-only after construction, which keeps it consistent with the cached
            // event.
            this._rows = rows;
            // The event is computed once here. An unsupported rows value therefore throws at
            // construction rather than when the share is read.
            this._sharingEvent = GetShareEvent(rows);
        }

        /// <summary>
        /// Gets the number of rows
        /// </summary>
        public int Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            get { return _sharingEvent; }
        }

        /// <summary>
        /// Gets the amount of coins
        /// </summary>
        public double Coins {get; private set;}

        /// <summary>
        /// Gets or sets the subgame id
        /// </summary>
        public int SubgameId { get; set; }

        /// <summary>
        /// Gets or sets the icon id
        /// </summary>
        public int IconId { get; set; }

        /// <summary>
        /// Gets the sharing event
        /// </summary>
        /// <param name="rows">The rows</param>
        /// <returns>The sharing event</returns>
        private SharingEvent GetShareEvent(int rows)
        {
            // Only 5 to 10 rows map to an event; for example, 7 gives SevenInRow. Values such as 4
            // or 11 fall through.
            switch (rows)
            {
                case 5:
                    return SharingEvent.FiveInRow;
                case 6:
                    return SharingEvent.SixInRow;
                case 7:
                    return SharingEvent.SevenInRow;
                case 8:
                    return SharingEvent.EightInRow;
                case 9:
                    return SharingEvent.NineInRow;
                case 10:
                    return SharingEvent.TenInRow;
            }

            // Any rows value outside 5 to 10 ends here with ArgumentOutOfRangeException.
            throw new ArgumentOutOfRangeException("rows");
        }
    }
}
