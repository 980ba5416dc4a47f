using System;

namespace BRITEVEX.Shared.Facebook
{
    /// <summary>
    /// Facebook Graph picture addresses of the player's friends, requested with the token of the
    /// current session once one is known.
    /// </summary>
    public static class FacebookData
    {
        public static string AccessToken { get; set; }

        public static string FacebookPhotoUrl(string userId, int size)
        {
            var url = $"https://graph.facebook.com/{Uri.EscapeDataString(userId)}/picture?width={size}&height={size}";
            return string.IsNullOrEmpty(AccessToken) ? url : url + "&access_token=" + Uri.EscapeDataString(AccessToken);
        }
    }
}
