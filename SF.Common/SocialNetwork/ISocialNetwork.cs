using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evtero;

namespace SF.Common.SocialNetwork
{
    /// <summary>
    /// The player's social network account: sign-in, permissions, friends and avatars.
    /// </summary>
    public interface ISocialNetwork
    {
        string[] GrantedPermissions { get; }

        string Api { get; }

        UserAvatarUriDelegate GetUserAvatarUriDelegate { get; }

        Task<SocialNetworkUserInfo> AuthenticateAsync(bool ignoreCachedToken);

        Task LogoutAsync();

        Task<bool> HasPermission(SocialNetworkPermission permission);

        /// <summary>
        /// Asks the player for the permissions; source names the place that asks. True when all
        /// are granted.
        /// </summary>
        Task<bool> AcquirePermission(string source, params SocialNetworkPermission[] permissions);

        Task<SocialNetworkUserInfo> GetMe();

        Task<IReadOnlyList<SocialNetworkFriend>> GetFriends(SocialNetworkFriend.Kind kind = SocialNetworkFriend.Kind.All);

        /// <summary>
        /// Returns the number of friends the invitation was sent to.
        /// </summary>
        Task<int> InviteFriendsAsync(SocialMessage message, IEnumerable<string> friendIds);

        Task PostToWall(PostToWallMessage message, bool requestPermission);

        /// <summary>
        /// False when the player closes the dialog without posting.
        /// </summary>
        Task<bool> PostToWallViaDialog(PostToWallMessage message);

        Task PostOg(string ogAction, Dictionary<string, string> parameters, string previewProperty, bool requestPermission);

        /// <summary>
        /// The session of the last sign-in, null before one.
        /// </summary>
        SocialNetworkUserInfo CurrentSession { get; }

        /// <summary>
        /// Asks the player for the permission to publish; Valid when it is granted.
        /// </summary>
        Task<ValueResponse> ProvideSocialPublishPermissions(SF.Common.UI.IViewContext viewContext);
    }

    public enum ValueResponse
    {
        Valid,
        Invalid
    }

    /// <summary>
    /// The end of a social network step: cancelled by the player, or done with a value.
    /// </summary>
    public class ValueResult<T>
    {
        public bool IsCanceled;
        public T Value;
    }

    public class SocialMessage
    {
        public SocialMessage(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public class PostToWallMessage
    {
        public string UserId;
        public string Title;
        public string Caption;
        public string Description;
        public string PictureUrl;
        public string LinkUrl;
        public string Action;
    }

    public enum SocialNetworkPermission
    {
        PublicProfile,
        Email,
        Friends,
        FriendList = Friends,
        FriendsList = Friends,
        FriendsPermission = Friends,
        PermissionFriends = Friends,
        ReadFriends = Friends,
        InvitableFriends,
        Publication,
        Publish = Publication,
        PublishActions = Publication,
        ReadMessages,
        SendingMessages,
        UserPersonalizationAndSharingAllowed,
    }

    public delegate string UserAvatarUriDelegate(string userId, int width, int height);

    public enum Gender
    {
        Male,
        Female,
        Other
    }

    public class SocialNetworkUserInfo
    {
        public string Id;
        public string FirstName;
        public string LastName;
        public string Email;
        public string AccessToken;
        public string City;
        public string Country;
        public Gender Gender;
        public int GameFriendsCount;
        public string[] LikedPages;
        public UserAvatarUriDelegate AvatarUri;

        public string GetAvatarUri(Size size)
        {
            return AvatarUri?.Invoke(Id, size.Width, size.Height);
        }
    }

    public class SocialNetworkFriend
    {
        public SocialNetworkFriend()
        {
        }

        public SocialNetworkFriend(string id, bool isAppUser)
        {
            Id = id;
            IsAppUser = isAppUser;
        }

        public enum Kind
        {
            All,
            AllFriends,
            AppFriend,
            AppFriends,
            NonAppFriend,
            SocialFriends,
            InGame,
        }

        public string Id;
        public bool IsAppUser;
        public string FirstName;
        public string LastName;
        public string PictureUrl;
        public bool MySelf;

        private string _fullName;

        /// <summary>
        /// The first and last name, unless a full name was set.
        /// </summary>
        public string FullName
        {
            get { return _fullName ?? (FirstName + " " + LastName).Trim(); }
            set { _fullName = value; }
        }
    }

    /// <summary>
    /// The callers name each of the three cases in several ways.
    /// </summary>
    public enum SocialErrorType
    {
        Cancelled,
        IsNotLogged,
        PermissionDeclined,
        AuthorizationCancelled = Cancelled,
        LoginCancelled = Cancelled,
        OperationCancelled = Cancelled,
        UserAction = Cancelled,
        UserCanceled = Cancelled,
        SessionInvalidated = IsNotLogged,
        PermissionNotGranted = PermissionDeclined,
        SocialPermissionDenied = PermissionDeclined,
    }

    public class SocialNetworkException : Exception
    {
        public SocialNetworkException(SocialErrorType errorType, string message, Exception innerException = null) : base(message, innerException)
        {
            ErrorType = errorType;
        }

        public SocialErrorType ErrorType { get; }
    }

    public enum FbConnectType
    {
        WhyConnect,
        AlmostThere,
    }
}
