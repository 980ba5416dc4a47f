namespace Communicator.Core
{
    public enum LoginMode
    {
        None,
        Standalone,
        Facebook,
        // Logins of their own that this game never makes; the server's numbers are not known here.
        VK,
        Offline,
        Anonymous = Standalone,
        Guest = Standalone,
        GuestFB = Standalone,
        NotLogin = Standalone,
        StaticAccount = Standalone,
        Network = Standalone,
        Social = Facebook,
        SocialNetwork = Facebook,
        ExternalSocial = Facebook,
        Connect = Facebook,
        Token = Facebook,
        Login = Facebook,
        FB = Facebook,
        Fb = Facebook,
        FACEBOOK = Facebook,
        FBAuth = Facebook,
        FBLogin = Facebook,
        FacebookLogin = Facebook,
        FacebookCode = Facebook,
        FbPermanent = Facebook,
        LoginMode_FB = Facebook
    }
}
