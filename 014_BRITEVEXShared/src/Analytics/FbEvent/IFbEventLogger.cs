namespace BRITEVEX.Shared.Analytics.FbEvent
{
    /// <summary>
    /// Purchase methods take the cost, a currency code and a content id, empty when not given.
    /// </summary>
    public interface IFbEventLogger
    {
        void LevelAchieved(long level);

        void AppInstalled();

        void ClaimedItem(string giftAction);

        void InitiatedCheckout(double cost, string currency, string contentId = "");
        void PurchaseCancelled(double cost, string currency, string contentId = "");
        void Purchase(double cost, string currency, string contentId = "");

        void UserActivity(string playingStatus);
    }
}
