/*
 * Immutable bundle of app id, app namespace, timeout and friends limit, set once in the
 * constructor through readonly fields.
 */
using System;

namespace Facebook.Common
{
    public class FacebookSettings
    {
        public readonly string AppId;
        public readonly string AppNamespace;
        public readonly int FriendsLimit;
        public readonly TimeSpan Timeout;

        public FacebookSettings(string appId, string appNamespace, TimeSpan timeout, int friendsLimit)
        {
            AppId = appId;
            AppNamespace = appNamespace;
            Timeout = timeout;
            FriendsLimit = friendsLimit;
        }
    }
}
