/*
 * Request and reply models for GET_USER_INFO. The reply keeps the server's raw fields, including
 * two status strings. Its computed properties turn those strings into RewardForUpdateStatus and
 * RateUsStatusStatus values and derive readiness flags from them.
 */
namespace BRITEVEX.Shared.API.Model.Lobby
{
    // action: GET_USER_INFO
    public class GetUserInfoRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "GET_USER_INFO";
        public string app_version;
        public int platform;
    }

    public class GetUserInfoResponse
    {
        public int active_special_bonus_type;
        public int active_special_mega_bonus_type;
        public int app_friends_count;
        public double balance;

        public double coin_gift_amount;
        public int display_lucy_intro_from_level;
        public double experience;
        public string first_name;
        public bool is_one_week_since_last_payment;
        public bool is_payer;
        public string last_name;
        public int level;
        public int level_reward;
        public double lucy_gift_amount;
        public long lucy_last_ts;
        public int max_bet;
        public int max_special_bonus_count;
        public int mega_bonus_up_to;
        public long next_level_experience;
        public int next_level_reward;
        public long prev_level_experience;
        public int special_bonus;
        public int special_bonus_counter;
        public int time_till_next_bonus;
        public bool lucy_ready;

        public double reward_for_update_amount;
        public string reward_for_update_status;
        public string rate_us_status;
        /// <summary>
        /// Nullable, so a missing or null value stays null instead of 0.
        /// </summary>
        public int? coupon_multiplier;

        /// <summary>
        /// Simply reports lucy_ready as sent by the server.
        /// </summary>
        public bool IsLucyGiftReady
        {
            get { return lucy_ready; }
        }
        /// <summary>
        /// True for both WaitingForUpdate and Ready, so a status still waiting for an update
        /// already counts as ready here. NotAvailable gives false.
        /// </summary>
        public bool IsRewardForUpdateReady
        {
            get { return RewardForUpdateStatus == Lobby.RewardForUpdateStatus.WaitingForUpdate || RewardForUpdateStatus == Lobby.RewardForUpdateStatus.Ready; }
        }
        public bool IsWaitingForUpdate
        {
            get { return RewardForUpdateStatus == Lobby.RewardForUpdateStatus.WaitingForUpdate; }
        }

        /// <summary>
        /// Maps the raw string by exact, case-sensitive match. "READY" gives Ready; "ready", null
        /// and any unknown text all fall to NotAvailable.
        /// </summary>
        public RewardForUpdateStatus RewardForUpdateStatus
        {
            get
            {
                switch (reward_for_update_status)
                {
                    case "WAITING_FOR_UPDATE":
                        return RewardForUpdateStatus.WaitingForUpdate;
                    case "READY":
                        return RewardForUpdateStatus.Ready;
                    default:
                        return RewardForUpdateStatus.NotAvailable;
                }
            }
        }

        /// <summary>
        /// Same exact-match mapping as above, with two extra states. A null rate_us_status reaches
        /// the default branch and gives NotAvailable.
        /// </summary>
        public RateUsStatusStatus RateUsStatus
        {
            get
            {
                switch (rate_us_status)
                {
                    case "NEVER":
                        return RateUsStatusStatus.Never;
                    case "WAITING_FOR_UPDATE":
                        return RateUsStatusStatus.WaitingForUpdate;
                    case "COLLECT_INTERVAL_NOT_EXPIRED":
                        return RateUsStatusStatus.CollectIntervalNotExpired;
                    case "READY":
                        return RateUsStatusStatus.Ready;
                    default:
                        return RateUsStatusStatus.NotAvailable;
                }
            }
        }
    }
}
