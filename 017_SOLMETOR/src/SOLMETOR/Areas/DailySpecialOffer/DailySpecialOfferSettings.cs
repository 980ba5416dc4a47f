/*
 * Fixed values for the daily special offer: two period lengths, a number of first-period repeats,
 * and flags for closing before or after purchase.
 */
namespace SOLMETOR.Areas.DailySpecialOffer
{
    public class DailySpecialOfferSettings
    {
        public const int FistPeriod = 24;
        public const int SecondPeriod = 72;
        public const int FirstPeriodTimes = 3;
        public const bool CloseAfterPurchase = true;
        public const bool CloseBeforePurchase = false;
    }
}
