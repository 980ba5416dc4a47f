namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  RespinMegaBonusSharing
    /// </summary>
    public class RespinMegaBonusSharing: SharingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RespinMegaBonusSharing"/> class.
        /// </summary>
        /// <param name="bonusAmount">The bonus amount</param>
        public RespinMegaBonusSharing(double bonusAmount)
        {
            // The amount is kept as given, with no range check. A value of 0 or a negative value
            // is accepted.
            this.BonusAmount = bonusAmount;
        }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            get
            {
                // The event is fixed; the bonus amount does not change it.
                return SharingEvent.RespinMegaBonus;
            }
        }

        /// <summary>
        /// Gets the bonus amount
        /// </summary>
        public double BonusAmount { get; private set; }
    }
}
