/*
 * Implements IFacebookApi on Android by sending Graph API requests through the Xamarin Facebook
 * SDK, always authenticated with AccessToken.CurrentAccessToken. Each request is built inside a
 * lambda handed to AsyncUtil together with a fresh callback object, and the caller awaits the
 * callback's result. The read methods pass _settings.Timeout to AsyncUtil; the post methods do
 * not. Friend lists are read from the raw JSON response with Json.NET into DataWrapperDto and
 * mapped by ToFriends. GetMe reuses the paging loop in GetFriendsInternal when the first friends
 * page is incomplete.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Facebook.Common;
using Facebook.Common.DTO;
using Facebook.Common.Model;
using Facebook.XA.Callbacks;
using Newtonsoft.Json;
using Org.Json;
using Xamarin.Facebook;
using XLog;
using AccessToken = Xamarin.Facebook.AccessToken;
using Application = Android.App.Application;

namespace Facebook.XA
{
    public class AndroidFacebookApiV4 : IFacebookApi
    {
        /// <summary>
        /// Only GetInvitableFriends uses this fixed value; the other friend requests take
        /// _settings.FriendsLimit.
        /// </summary>
        private const int FriendsLimit = 5000;

        private static readonly Logger Log = LogManager.Default.GetLogger("AndroidFacebookApi", null);

        private readonly FacebookSettings _settings;

        public AndroidFacebookApiV4(FacebookSettings settings)
        {
            _settings = settings;
        }

        public async Task<FacebookUser> GetMe(string accessToken, CancellationToken token)
        {
            Log.Info("GetMe");

            // The limit is interpolated into the nested field expression; for example, 100 yields
            // friends.fields(id).limit(100).summary(true).
            var limit = _settings.FriendsLimit;
            var gl = await AsyncUtil.AsynchronizeWithTimeout<GraphJsonObjectCallback, System.Tuple<JSONObject, GraphResponse>>(
                _settings.Timeout, new GraphJsonObjectCallback(), clb =>
                {
                    var request = GraphRequest.NewMeRequest(AccessToken.CurrentAccessToken, clb);
                    request.Parameters.PutString("fields",
                        $"id,gender,email,name,last_name,first_name,friends.fields(id).limit({limit}).summary(true),likes,permissions");
                    request.ExecuteAsync();
                });
            // Item1 of the callback tuple is the parsed JSON object, and ToUser maps it to the
            // result.
            var userData = gl.Item1.ToUser();
            // A non-empty after cursor means the embedded friends page was not the last one. The
            // remaining pages are fetched with only the id field, and their count is added to
            // FriendsInAppCount. For example, later pages of 100 and 40 friends add 140.
            if (!string.IsNullOrWhiteSpace(userData.AfterCursor))
            {
                var friends = await GetFriendsInternal(accessToken, token, "id", userData.AfterCursor);
                userData.FriendsInAppCount += friends.Count();
            }
            return userData;
        }

        public async Task<IEnumerable<string>> GetCurrentPermissions(string accessToken, CancellationToken token)
        {
            Log.Info("GetCurrentPermissions");

            var permissions = await AsyncUtil.AsynchronizeWithTimeout<GraphResponseCallback, GraphResponse>(
                _settings.Timeout, new GraphResponseCallback(), clb =>
                {
                    GraphRequest.NewGraphPathRequest(AccessToken.CurrentAccessToken, "me/permissions", clb).ExecuteAsync();
                });
            // The permission list comes from the JSON object of the me/permissions response.
            return permissions.JSONObject.GetPermissions();
        }

        public Task<IEnumerable<FacebookFriend>> GetFriends(string accessToken, CancellationToken token)
        {
            return GetFriendsInternal(accessToken, token);
        }

        private async Task<IEnumerable<FacebookFriend>> GetFriendsInternal(
            string accessToken,
            CancellationToken token,
            string fields = "id,name,first_name,last_name,installed",
            string after = null)
        {
            Log.Info("GetFriendsInternal");

            // A null after value starts at the first page, while GetMe passes a cursor so that
            // fetching resumes after the page it already has.
            var afterCursor = after;
            var hasAfterCursor = true;
            var limit = _settings.FriendsLimit;
            var result = new List<FacebookFriend>();
            // Each iteration sends one request for one page and appends it to result, until the
            // paging data gives no further page.
            while (hasAfterCursor)
            {
                var friendsData = await AsyncUtil.AsynchronizeWithTimeout<GraphJsonArrayCallback, System.Tuple<JSONArray, GraphResponse>>(
                    _settings.Timeout, new GraphJsonArrayCallback(), clb =>
                    {
                        var request = GraphRequest.NewMyFriendsRequest(AccessToken.CurrentAccessToken, clb);
                        request.Parameters.PutString("fields", fields);
                        request.Parameters.PutInt("limit", limit);
                        // The after parameter is sent only when a cursor is known, so the first
                        // request asks for the first page.
                        if (!string.IsNullOrWhiteSpace(afterCursor))
                        {
                            request.Parameters.PutString("after", afterCursor);
                        }
                        request.ExecuteAsync();
                    });

                // The raw response is deserialized instead of the JSONArray in Item1 because the
                // paging cursors sit in the wrapper object beside data.
                var dto = (DataWrapperDto<List<FriendDto>>)JsonConvert.DeserializeObject(friendsData.Item2.RawResponse, typeof(DataWrapperDto<List<FriendDto>>));
                // Continuing needs both a non-empty after cursor and a next link. A response that
                // has a cursor but no next link, or a null dto, ends the loop.
                if (dto != null && dto.paging != null && dto.paging.cursors != null &&
                    !string.IsNullOrWhiteSpace(dto.paging.cursors.after) &&
                    !string.IsNullOrWhiteSpace(dto.paging.next))
                {
                    afterCursor = dto.paging.cursors.after;
                }
                else
                {
                    hasAfterCursor = false;
                }

                // The current page is added even on the final iteration, and a null dto adds
                // nothing.
                var data = ToFriends(dto);
                result.AddRange(data);
            }

            return result;
        }

        public async Task<IEnumerable<FacebookFriend>> GetInvitableFriends(string accessToken, IEnumerable<string> excludedIds, CancellationToken token)
        {
            Log.Info("GetInvitableFriends");
            var friends = await AsyncUtil.AsynchronizeWithTimeout<GraphResponseCallback, GraphResponse>(
                _settings.Timeout, new GraphResponseCallback(), clb =>
                {
                    // The request is sent as a POST, and the method=get parameter below marks it
                    // as a read.
                    var request = new GraphRequest(AccessToken.CurrentAccessToken, "me/invitable_friends", null, HttpMethod.Post, clb);
                    request.Parameters.PutString("fields", "id,name,first_name,last_name,picture");
                    request.Parameters.PutInt("limit", FriendsLimit);
                    // The excluded ids become a bracketed list of single-quoted values, for
                    // example ids 1 and 2 give ['1','2'] and no ids give [].
                    var excluded = $"[{string.Join(",", excludedIds.Select(id => $"'{id}'"))}]";
                    request.Parameters.PutString("excluded_ids", excluded);
                    request.Parameters.PutString("method", "get");
                    request.ExecuteAsync();
                });
            return ToFriends(JsonConvert.DeserializeObject<DataWrapperDto<List<FriendDto>>>(friends.RawResponse));
        }

        public Task PostToWall(string accessToken, string title, string caption, string description,
            string imageUrl, string objectUrl, string actionLink, CancellationToken token)
        {
            Log.Info("PostToWall");

            // The task completes through the callback with no timeout, so it waits as long as the
            // SDK takes to answer.
            return AsyncUtil.Asynchronize<GraphResponseCallback, GraphResponse>(
                new GraphResponseCallback(), clb =>
                    {
                        var request = new GraphRequest(AccessToken.CurrentAccessToken, "me/feed", null, HttpMethod.Post, clb);
                        request.Parameters.PutString("name", title);
                        request.Parameters.PutString("caption", caption);
                        request.Parameters.PutString("description", description);
                        request.Parameters.PutString("picture", imageUrl);
                        request.Parameters.PutString("link", objectUrl);
                        request.Parameters.PutString("actions", actionLink);
                        request.ExecuteAsync();
                    });
        }

        public Task PostOg(string accessToken, string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty, CancellationToken token)
        {
            Log.Info("PostOg");

            return AsyncUtil.Asynchronize<GraphResponseCallback, GraphResponse>(
                new GraphResponseCallback(), clb =>
                    {
                        // The graph path joins the app namespace and the action; namespace game
                        // with action win gives /me/game:win.
                        var request = new GraphRequest(AccessToken.CurrentAccessToken, $"/me/{_settings.AppNamespace}:{ogAction}", null, HttpMethod.Post, clb);
                        // Because this is set before the loop, an ogStoryParams entry with the
                        // same key replaces it in the Bundle.
                        request.Parameters.PutString("fb:explicitly_shared", "true");
                        foreach (var item in ogStoryParams)
                        {
                            request.Parameters.PutString(item.Key, item.Value);
                        }
                        request.ExecuteAsync();
                    });
        }

        public Task<T> PostActivity<T>(string appId, Dictionary<string, string> parameters, CancellationToken token)
        {
            // No request is made; the task is already completed with default(T).
            return Task.FromResult(default(T));
        }

        public Task<bool> IsSessionValid(string accessToken, string appId, CancellationToken token)
        {
            Log.Info("IsSessionValid");

            var current = AccessToken.CurrentAccessToken;
            // A session counts as valid only when a current token exists and its expiry date is
            // later than now.
            return Task.FromResult(current != null && current.Expires.After(new Java.Util.Date()));
        }

        /// <summary>
        /// Null entries are filtered out before mapping, and a null dto or null data gives an empty
        /// sequence. The mapping is lazy and runs when the caller enumerates it.
        /// </summary>
        private static IEnumerable<FacebookFriend> ToFriends(DataWrapperDto<List<FriendDto>> dto)
        {
            if (dto != null && dto.data != null)
            {
                return
                    dto.data.Where(f => f != null).Select(f => f.ToFriend());
            }
            return Enumerable.Empty<FacebookFriend>();
        }
    }
}
