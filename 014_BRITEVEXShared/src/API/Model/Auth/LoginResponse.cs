/*
 * Plain reply fields for login, without DataMember attributes; last_reminder_ts is typed Object,
 * so it keeps whatever value deserialization produces, unconverted.
 */
using System;

namespace BRITEVEX.Shared.API.Model.Auth
{
    public class LoginResponse
    {
        public string session_id;
        public int cool_down;
        public int the_new_user_up_to_days;
        public int the_new_user_cool_down;
        public Int64 installation_ts;
        public bool is_associated;
        public Object last_reminder_ts;
        public string user_id;
        public string user_signature;
        public double welcome_bonus;
        public string user_registration_state;
        public int session_type;        
        public double status_bonus;
        
        public bool trs_state;
        public int user_tier;
        public double sp;
        public bool soft_update;

    }
}
