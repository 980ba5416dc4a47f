
namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// The score and percent of the users purchases calculated according to the purchase table of the Casino.
    /// </summary>
    public class VipInfo
    {
        /// <summary>
        /// The percent of the extra Reward which should be added to the purchase according the amount paid.
        /// </summary>
        public double PurchasePercent;
        /// <summary>
        /// The percent of the extra SOF which should be added to the purchase according to the amount paid.
        /// </summary>
        public double SofPercent;
        /// <summary>
        /// The percent of the extra Daily which should be added to the purchase according to the amount paid.
        /// </summary>
        public double DailyPercent;
        /// <summary>
        /// The percent of the extra Bonanza which should be added to the purchase according to the amount paid.
        /// </summary>
        public double BonanzaPercent;
    }
}
