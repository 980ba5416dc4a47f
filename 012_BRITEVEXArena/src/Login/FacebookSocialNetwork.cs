using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Facebook.Common;
using Facebook.Common.Exceptions;
using Facebook.Common.Model;
using SF.Common.SocialNetwork;

namespace BRITEVEX.Arena.Login
{
    /// <summary>
    /// The player's Facebook account as the game's social network. A call the server no longer
    /// authorizes tells the unauthorized handler, so the game asks the player to log in again.
    /// </summary>
    public class FacebookSocialNetwork : ISocialNetwork
    {
        private readonly IFacebook _facebook;
        private readonly SocialNetworkUnauthorizedHandler _unauthorizedHandler;
        private readonly ConcurrentDictionary<string, string> _pictureUrls = new ConcurrentDictionary<string, string>();

        public FacebookSocialNetwork(IFacebook facebook, SocialNetworkUnauthorizedHandler unauthorizedHandler)
        {
            _facebook = facebook;
            _unauthorizedHandler = unauthorizedHandler;
        }

        public string[] GrantedPermissions => _facebook.GrantedPermissions;

        public string Api => _facebook.Api;

        public UserAvatarUriDelegate GetUserAvatarUriDelegate => GetAvatarUri;

        public async Task<SocialNetworkUserInfo> AuthenticateAsync(bool ignoreCachedToken)
        {
            var user = await Run(() => _facebook.Authenticate(null, ignoreCachedToken), SocialErrorType.LoginCancelled);
            if (user == null)
            {
                throw new SocialNetworkException(SocialErrorType.LoginCancelled, "Facebook login cancelled");
            }

            CurrentSession = ToUserInfo(user);
            return CurrentSession;
        }

        public SocialNetworkUserInfo CurrentSession { get; private set; }

        public async Task<ValueResponse> ProvideSocialPublishPermissions(SF.Common.UI.IViewContext viewContext)
        {
            return await AcquirePermission("publish", SocialNetworkPermission.Publication) ? ValueResponse.Valid : ValueResponse.Invalid;
        }

        public Task LogoutAsync()
        {
            CurrentSession = null;
            _pictureUrls.Clear();
            return _facebook.Logout();
        }

        public Task<bool> HasPermission(SocialNetworkPermission permission)
        {
            return Run(() => _facebook.HasPermission(ToFacebook(permission)), SocialErrorType.OperationCancelled);
        }

        public async Task<bool> AcquirePermission(string source, params SocialNetworkPermission[] permissions)
        {
            var names = permissions.Select(ToFacebook).ToArray();
            var granted = await Run(() => _facebook.RequestNewPermissions(names), SocialErrorType.PermissionDeclined);
            return granted != null && names.All(granted.Contains);
        }

        public async Task<SocialNetworkUserInfo> GetMe()
        {
            return ToUserInfo(await Run(() => _facebook.GetMe(), SocialErrorType.OperationCancelled));
        }

        public async Task<IReadOnlyList<SocialNetworkFriend>> GetFriends(SocialNetworkFriend.Kind kind = SocialNetworkFriend.Kind.All)
        {
            var friends = await Run(() => _facebook.GetFriends(), SocialErrorType.OperationCancelled);
            return friends
                .Where(f => IsOfKind(f, kind))
                .Select(f =>
                {
                    Remember(f.Id, f.PictureUrl);
                    return new SocialNetworkFriend(f.Id, f.IsAppUser)
                    {
                        FirstName = f.FirstName,
                        LastName = f.LastName,
                        PictureUrl = f.PictureUrl
                    };
                })
                .ToList();
        }

        public async Task<int> InviteFriendsAsync(SocialMessage message, IEnumerable<string> friendIds)
        {
            var ids = friendIds.ToList();
            return await Run(() => _facebook.SendAppRequest(string.Empty, message.Text, ids), SocialErrorType.OperationCancelled);
        }

        public async Task PostToWall(PostToWallMessage message, bool requestPermission)
        {
            if (requestPermission && !await AcquirePermission("post to wall", SocialNetworkPermission.Publication))
            {
                throw new SocialNetworkException(SocialErrorType.PermissionNotGranted, "Publishing is not permitted");
            }

            await Run(async () =>
            {
                await _facebook.PostToWall(message.Title, message.Caption, message.Description, message.PictureUrl, message.LinkUrl, message.Action);
                return true;
            }, SocialErrorType.OperationCancelled);
        }

        public Task<bool> PostToWallViaDialog(PostToWallMessage message)
        {
            return Run(() => _facebook.PostToWallViaDialog(message.UserId, message.Title, message.Caption, message.Description, message.PictureUrl, message.LinkUrl, message.Action), SocialErrorType.OperationCancelled);
        }

        public async Task PostOg(string ogAction, Dictionary<string, string> parameters, string previewProperty, bool requestPermission)
        {
            if (requestPermission && !await AcquirePermission("post og", SocialNetworkPermission.Publication))
            {
                throw new SocialNetworkException(SocialErrorType.PermissionNotGranted, "Publishing is not permitted");
            }

            await Run(async () =>
            {
                await _facebook.PostOg(ogAction, parameters, previewProperty);
                return true;
            }, SocialErrorType.OperationCancelled);
        }

        private string GetAvatarUri(string userId, int width, int height)
        {
            string url;
            return userId != null && _pictureUrls.TryGetValue(userId, out url) ? url : null;
        }

        private void Remember(string userId, string pictureUrl)
        {
            if (userId != null && !string.IsNullOrEmpty(pictureUrl))
            {
                _pictureUrls[userId] = pictureUrl;
            }
        }

        private SocialNetworkUserInfo ToUserInfo(FacebookUser user)
        {
            Remember(user.Id, user.UserPicUrl);
            return new SocialNetworkUserInfo
            {
                Id = user.Id,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                AccessToken = user.AccessToken,
                City = user.City,
                Country = user.Country,
                Gender = (SF.Common.SocialNetwork.Gender)user.Gender,
                GameFriendsCount = user.FriendsInAppCount,
                LikedPages = user.LikedPages ?? new string[0],
                AvatarUri = GetAvatarUri
            };
        }

        private static bool IsOfKind(FacebookFriend friend, SocialNetworkFriend.Kind kind)
        {
            switch (kind)
            {
                case SocialNetworkFriend.Kind.AppFriend:
                case SocialNetworkFriend.Kind.AppFriends:
                case SocialNetworkFriend.Kind.InGame:
                    return friend.IsAppUser;
                case SocialNetworkFriend.Kind.NonAppFriend:
                    return !friend.IsAppUser;
                default:
                    return true;
            }
        }

        private static string ToFacebook(SocialNetworkPermission permission)
        {
            switch (permission)
            {
                case SocialNetworkPermission.Email:
                    return Permissions.Email;
                case SocialNetworkPermission.Friends:
                case SocialNetworkPermission.InvitableFriends:
                    return Permissions.Friends;
                case SocialNetworkPermission.Publication:
                    return Permissions.Publish;
                default:
                    return Permissions.PublicProfile;
            }
        }

        /// <summary>
        /// Turns the Facebook errors into the game's: an unauthorized call also asks for a new
        /// login, a missing connection is a NoResponseException.
        /// </summary>
        private async Task<T> Run<T>(Func<Task<T>> call, SocialErrorType cancelledAs)
        {
            try
            {
                return await call();
            }
            catch (FacebookUnauthorizedCallException ex)
            {
                _unauthorizedHandler.OnUnauthorized();
                throw new SocialNetworkException(SocialErrorType.SessionInvalidated, ex.Message, ex);
            }
            catch (FacebookUserCancelledException ex)
            {
                throw new SocialNetworkException(cancelledAs, ex.Message, ex);
            }
            catch (FacebookNoPermissionException ex)
            {
                throw new SocialNetworkException(SocialErrorType.PermissionNotGranted, ex.Message, ex);
            }
            catch (FacebookNoInternetException ex)
            {
                throw new NoResponseException(ex.Message);
            }
        }
    }
}
