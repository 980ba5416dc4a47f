namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  BonanzaBonusSharing
    /// </summary>
    public class BonanzaBonusSharing : DailyBonusSharing
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BonanzaBonusSharing"/> class.
        /// </summary>
        /// <param name="bonusAmount">The bonus amount</param>
        public BonanzaBonusSharing(double bonusAmount)
            : base(bonusAmount)
        {
        }
    }
}
