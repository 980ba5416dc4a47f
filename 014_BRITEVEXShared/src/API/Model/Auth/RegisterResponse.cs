/*
 * Registration reply; user_id and session_id are Int64 here but strings in LoginResponse.
 */
using System;

namespace BRITEVEX.Shared.API.Model.Auth
{
    public class RegisterResponse
    {
        public Int64 user_id;
        public Int64 session_id;
        public bool is_associated;
        public string user_signature;
    }
}
