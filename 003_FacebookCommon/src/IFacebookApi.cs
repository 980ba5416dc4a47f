/*
 * Facebook operations that take the access token as an argument on each call and accept a
 * CancellationToken; FacebookApiExtensions.CheckRemotePermission builds on GetCurrentPermissions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Common.Model;

namespace Facebook.Common
{
    public interface IFacebookApi
    {
        Task<FacebookUser> GetMe(string accessToken, CancellationToken token = default(CancellationToken));
        Task<IEnumerable<string>> GetCurrentPermissions(string accessToken, CancellationToken token = default(CancellationToken));
        Task<IEnumerable<FacebookFriend>> GetFriends(string accessToken, CancellationToken token = default(CancellationToken));
        Task<IEnumerable<FacebookFriend>> GetInvitableFriends(string accessToken, IEnumerable<string> excludedIds,
                                                              CancellationToken token = default(CancellationToken));
        Task PostToWall(string accessToken, string title, string caption, string description, string imageUrl,
                        string objectUrl, string actionLink, CancellationToken token = default(CancellationToken));
        Task PostOg(string accessToken, string ogAction, Dictionary<string, string> ogStoryParams,
                    string previewProperty, CancellationToken token = default(CancellationToken));
        /// <summary>
        /// Unlike the other methods, PostActivity and IsSessionValid have no default cancellation
        /// token, so callers must pass one; PostActivity takes an app id instead of an access
        /// token.
        /// </summary>
        Task<T> PostActivity<T>(string appId, Dictionary<string, string> parameters, CancellationToken token);
        /// <summary>
        /// Needs both the access token and the app id.
        /// </summary>
        Task<bool> IsSessionValid(string accessToken, string appId, CancellationToken token);
    }
}
