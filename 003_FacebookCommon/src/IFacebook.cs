using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Common.Model;

namespace Facebook.Common
{
    /// <summary>
    /// Platform-facing social network operations; FacebookFacade adds serialization and re-login
    /// around them.
    /// </summary>
    public interface IFacebook
    {
        string[] GrantedPermissions { get; }
        string Api { get; }

        /// <summary>
        /// Initial login. Use it to get AccessToken from the server.
        /// </summary>
        /// <returns>User if successful, null if canceled.</returns>
        Task<FacebookUser> Authenticate(string[] permissions = null, bool ignoreCachedToken = false);

        /// <summary>
        /// Asks user for new permissions (during the game).
        /// Replaces obsolete 'AssertPermissions'.
        /// Returns collection of granted permissions.
        /// </summary>
        Task<HashSet<string>> RequestNewPermissions(IEnumerable<string> permissions);

        /// <summary>
        /// Log out from Facebook.
        /// </summary>
        Task Logout();

        /// <summary>
        /// Gets user's profile and his friends that use our app.
        /// </summary>
        Task<FacebookUser> GetMe();
        /// <summary>
        /// Friends that the app can read, mapped to FacebookFriend.
        /// </summary>
        Task<IEnumerable<FacebookFriend>> GetFriends();
        /// <summary>
        /// Friends who can be invited, minus the ids in excludedIds.
        /// </summary>
        Task<IEnumerable<FacebookFriend>> GetInvitableFriends(IEnumerable<string> excludedIds);
        /// <summary>
        /// Requests all granted permissions for current user.
        /// </summary>
        Task<IEnumerable<string>> GetCurrentPermissionsAsync();

        /// <summary>
        /// Posts simple feed message based on graph api.
        /// </summary>
        /// <param name="title">Post title.</param>
        /// <param name="caption">Post caption.</param>
        /// <param name="description">Post description.</param>
        /// <param name="imageUrl">Image url to show with post.</param>
        /// <param name="objectUrl">Launch url</param>
        /// <param name="actionLink">Action link. Name is always 'Play'</param>
        Task PostToWall(string title, string caption, string description, string imageUrl, string objectUrl, string actionLink);

        /// <summary>
        /// Posts simple facebook dialog. Can be called without login. User can cancel posting.
        /// </summary>
        /// <param name="userId">Id of user. Might be null. In that case current user will be used.</param>
        /// <param name="title">Post title.</param>
        /// <param name="caption">Post caption.</param>
        /// <param name="description">Post description.</param>
        /// <param name="imageUrl">Image url to show with post.</param>
        /// <param name="objectUrl">Launch url</param>
        /// <param name="actionLink">Action link. Name is always 'Play'</param>
        Task<bool> PostToWallViaDialog(string userId, string title, string caption, string description, string imageUrl, string objectUrl, string actionLink);

        /// <summary>
        /// Posts open graph story. More info in developer app. You should configure your app before using this method.
        /// For example folowing properties should exist: coolname:action
        /// </summary>
        /// <param name="ogAction">OG action.</param>
        /// <param name="ogStoryParams">OG story parameters.</param>
        /// <param name="previewProperty">Property of OG action object to be a preview property. Required for preview story.</param>
        Task PostOg(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty);

        /// <summary>
        /// Posts open graph story via Facebook SDK dialog. Dialog appears only first time.
        /// The next time uset will publish the same preview it will be posted without popup. You should configure your app before using this method.
        /// For example folowing properties should exist: coolname:action
        /// </summary>
        /// <param name="ogAction">OG action.</param>
        /// <param name="ogStoryParams">OG story parameters.</param>
        /// <param name="previewProperty">Property of OG action object to be a preview property. Required for preview story.</param>
        Task<bool> PostOgViaDialog(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty);

        /// <summary>
        /// Posts an activity to Facebook, e.g. install event or activate-app event.
        /// You should have correct app addditional configuration in Facebook (e.g. Timezone).
        /// Be careful with call frequency - facebook tracks it and will produce exception after some calls.
        /// </summary>
        /// <param name="appId">App identifier</param>
        /// <param name="parameters">Dictionary which will be converted to post body. Convert it to JSON.</param>
        /// <typeparam name="T">Any type that can be passed through JSON (De)Serializator.</typeparam>
        Task<T> PostActivity<T>(string appId, Dictionary<string, string> parameters);

        /// <summary>
        /// Posts app request with token. Can be called multiple times to separate messages
        /// </summary>
        /// <param name="title">Title of the dialog</param>
        /// <param name="message">Message between message and button mentioned in title</param>
        /// <param name="inviteTokens">Tokens to send to. Can not contains '[' and other special symbols</param>
        /// <returns>Request id</returns>
        Task<int> SendAppRequest(string title, string message, IEnumerable<string> inviteTokens);

        /// <summary>
        /// Raised around native dialogs, so the game can pause and resume while one is shown.
        /// </summary>
        event Func<Task> DialogOpened;
        event Func<Task> DialogClosed;
        /// <summary>
        /// True when the given permission is currently granted.
        /// </summary>
        Task<bool> HasPermission(string permission);
        /// <summary>
        /// Returns deferred app link data for the install, if any.
        /// </summary>
        Task<string> FetchDeferredAppLinkData();
    }
}
