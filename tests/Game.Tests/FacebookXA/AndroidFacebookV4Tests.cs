using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Facebook.Common;
using Facebook.Common.Exceptions;
using Facebook.XA;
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
