using System;

namespace SF.Common.SocialNetwork
{
    /// <summary>
    /// Told when the social network no longer accepts the player's session; LoginRequire asks the
    /// screen on top to offer a new login.
    /// </summary>
    public class SocialNetworkUnauthorizedHandler
    {
        public event Action LoginRequire = () => { };

        public void OnUnauthorized()
        {
            LoginRequire();
        }
    }
}
