using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Facebook.Common;
using Facebook.Common.Exceptions;
using Facebook.XA;
using BRITEVEX.Arena.Login;
using BRITEVEX.Shared.Common;
using SF.Common;
using SF.Common.SocialNetwork;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xunit;

namespace Game.Tests.FacebookXA
{
    public class AndroidFacebookV4Tests
    {
        private readonly AndroidFacebookV4 _facebook;

        public AndroidFacebookV4Tests()
        {
            var activity = new Activity();
            var settings = new FacebookSettings("1234567890", "slots", TimeSpan.FromSeconds(5), 100);
            AndroidFacebookV4.Initialize(activity);
            LoginManager.Instance.LogOut();
            _facebook = new AndroidFacebookV4(activity, new Lifecycle(), settings, new AndroidFacebookApiV4(settings));
        }

        [Fact]
        public async Task AuthenticateThenGetMeReturnsTheSignedInUser()
        {
            var signedIn = await _facebook.Authenticate(new[] { Permissions.PublicProfile, Permissions.Email });
            var me = await _facebook.GetMe();

            Assert.Equal(StandInUser.Id, signedIn.Id);
            Assert.Equal(StandInUser.Id, me.Id);
            Assert.Equal(StandInUser.Name, me.Name);
            Assert.Equal(AccessToken.CurrentAccessToken.Token, me.AccessToken);
            Assert.Contains(Permissions.Email, _facebook.GrantedPermissions);
        }

        [Fact]
        public async Task ACancelledLoginRaisesUserCancelled()
        {
            StandInUser.CancelsLogin = true;
            try
            {
                await Assert.ThrowsAsync<FacebookUserCancelledException>(() => _facebook.Authenticate());
            }
            finally
            {
                StandInUser.CancelsLogin = false;
            }
        }

        [Fact]
        public async Task TheFriendsListSplitsAppUsersFromTheOthers()
        {
            var network = new FacebookSocialNetwork(_facebook, new SocialNetworkUnauthorizedHandler());
            await network.AuthenticateAsync(false);
            Assert.True(await network.AcquirePermission("friends", SocialNetworkPermission.Friends));

            var appFriends = await network.GetFriends(SocialNetworkFriend.Kind.AppFriends);
            var others = await network.GetFriends(SocialNetworkFriend.Kind.NonAppFriend);

            Assert.Equal(StandInUser.Friends.Where(f => f.HasApp).Select(f => f.Id), appFriends.Select(f => f.Id));
            Assert.Equal(StandInUser.Friends.Where(f => !f.HasApp).Select(f => f.Id), others.Select(f => f.Id));
            Assert.Equal("Bob", others[0].FirstName);
        }

        /// <summary>
        /// The invite controller's filter: the dialog closed by the player sends nothing and is no
        /// error.
        /// </summary>
        [Fact]
        public async Task ACancelledInviteTakesTheCancelledBranch()
        {
            var network = new FacebookSocialNetwork(_facebook, new SocialNetworkUnauthorizedHandler());
            await network.AuthenticateAsync(false);
            var strategies = new ExecutionStrategies(null, new AppEventAggregator(), null);

            var sent = await strategies.IgnoreException(() => network.InviteFriendsAsync(new SocialMessage("Come to play"), new[] { StandInUser.Friends[1].Id }), -1,
                (SocialNetworkException ex) => ex.ErrorType == SocialErrorType.Cancelled);

            Assert.Equal(-1, sent);
        }

        private class Lifecycle : IActivityLifecycle
        {
            public event Action<Bundle> Created = b => { };
            public event Action Stopped = () => { };
            public event Action Resumed = () => { };
            public event Action Paused = () => { };
            public event Action Destroyed = () => { };
            public event Action<int, Result, Intent> Resulted = (c, r, d) => { };
            public event Action<Bundle> StateSaved = b => { };
        }
    }
}
