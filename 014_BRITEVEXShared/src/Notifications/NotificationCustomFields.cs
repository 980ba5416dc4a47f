/*
 * Caches user and loyalty figures in static fields and exposes them as parallel key and value
 * arrays for notification custom fields: StringKeys[i] names StringValues[i], NumericKeys[i] names
 * NumericValues[i], and the date arrays are empty. Until UpdateInfo runs, the numbers are 0 and
 * the strings are empty. Each getter builds a new array from the current state, so callers cannot
 * change the cache through it.
 */
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Notifications
{
    public static class NotificationCustomFields
    {
        /// <summary>
        /// Order must match StringValues and NumericValues position by position: for example,
        /// "r4u_value" is index 4, paired with RewardForUpdateAmount.
        /// </summary>
        public static readonly object[] StringKeys = { "UserName", "Tier", "AliasId", "appVersion" };
        public static readonly object[] NumericKeys = { "Balance", "StatusPoints", "Level", "XP", "r4u_value" };
        public static readonly object[] DateKeys = { };

        private static double Balance;
        private static double StatusPoints;
        private static double XP;
        private static double Level;
        private static double RewardForUpdateAmount;

        private static string UserName = string.Empty;
        private static string Tier = string.Empty;
        private static string AliasId = string.Empty;
        private static string _appVersion = string.Empty;

        private const string Boosted = "Boosted";

        public static void UpdateInfo(GetUserInfoResponse userInfo, LoyaltyService loyalty, string userId, string appVersion)
        {
            Balance = userInfo.balance;
            StatusPoints = loyalty.StatusPoints;
            XP = userInfo.experience;
            Level = userInfo.level;
            // A null first name becomes "Player", while an empty one is kept as is.
            UserName = userInfo.first_name ?? "Player";
            // The tier is the SocialStatus enum name passed through SplitCamelCase, prefixed with
            // "Boosted " when the boost factor sum is positive.
            var tierRaw = loyalty.SocialStatus.ToString().SplitCamelCase();
            Tier = loyalty.StatusBoostFactorSum > 0
                       ? Boosted + " " + tierRaw
                       : tierRaw;
            AliasId = userId;
            _appVersion = appVersion;
            // The update reward is reported only while the user is waiting for an update, and is 0
            // otherwise.
            if (userInfo.RewardForUpdateStatus == RewardForUpdateStatus.WaitingForUpdate)
                RewardForUpdateAmount = userInfo.reward_for_update_amount;
            else
                RewardForUpdateAmount = 0;
        }

        public static object[] StringValues
        {
            get
            {
                return new[]
                {
                    (object)UserName,
                    (object)Tier,
                    (object)AliasId,
                    (object)_appVersion
                };
            }
        }

        public static double[] NumericValues
        {
            get { return new[] { Balance, StatusPoints, Level, XP, RewardForUpdateAmount }; }
        }

        public static object[] DateValues
        {
            get { return new object[] { }; }
        }
    }
}
