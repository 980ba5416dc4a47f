namespace BRITEVEX.Shared.API.Model.Auth
{
    public class StandaloneLoginRequest : AuthRequestBase
    {
#if SHARED
        public readonly string cmd = "ALTERNATIVE_LOGIN";
#endif        
    }
}
