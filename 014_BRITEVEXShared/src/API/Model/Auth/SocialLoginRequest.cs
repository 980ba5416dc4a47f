namespace BRITEVEX.Shared.API.Model.Auth
{
    public class SocialLoginRequest : AuthRequestBase
    {
#if SHARED
        public readonly string cmd = "LOGIN_REGISTER";
#endif
        public string user_sn_id;
        public string access_token;
    }
}
