/*
 * Supplies the current Facebook SDK access token string, or an empty string when no token exists
 * or the token has expired.
 */
using SF.Common.OgOmg;
using Xamarin.Facebook;

namespace BRITEVEX.Android.Common
{
    public class AndroidFbSession : IFbSession
    {
        public string GetAccessToken()
        {
            var token = AccessToken.CurrentAccessToken;
            if (token != null && !token.IsExpired)
            {
                return token.Token;
            }
            return "";
        }
    }
}
