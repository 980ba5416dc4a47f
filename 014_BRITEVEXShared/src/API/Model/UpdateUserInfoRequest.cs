/*
 * Authenticated request with a fixed cmd and profile fields; unset ints stay zero and unset
 * strings stay null.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class UpdateUserInfoRequest : AuthenticatedRequestBase
    {
        public readonly string cmd = "UPDATE_USER_INFO";

        public string city;

        public string country;

        public string firstname;

        public string lastname;

        public string email;

        public int email_usage_authorized;

        public int gender;

        public int app_friends_count;

        public int like;
    }
}
