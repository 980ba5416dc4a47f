namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  BonusSharing sharing model
    /// </summary>
    public class DailyBonusSharing : SharingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DailyBonusSharing"/> class.
        /// </summary>
        /// <param name="bonusAmount">The set bonus amount</param>
        public DailyBonusSharing(double bonusAmount)
        {
            // The amount is kept as given, with no range check.
            this.BonusAmount = bonusAmount;
        }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            // BonanzaBonusSharing inherits this getter without overriding it, so it reports the
            // same event.
            get { return SharingEvent.MegaBonus;  }
        }

        /// <summary>
        /// Gets the bonus amount
        /// </summary>
        public double BonusAmount { get; private set; }
    }
}
