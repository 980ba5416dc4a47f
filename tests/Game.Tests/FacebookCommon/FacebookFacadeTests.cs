using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Common;
using Facebook.Common.Exceptions;
using Facebook.Common.Model;
using Xunit;

namespace Game.Tests.FacebookCommon
{
    public class FacebookFacadeTests
    {
        private class FakeFacebook : IFacebook
        {
            public readonly Queue<string> Logins = new Queue<string>();
            public int Logouts;
            public bool SessionLost;
            public bool SessionGone;

            public Task<FacebookUser> Authenticate(string[] permissions = null, bool ignoreCachedToken = false)
            {
                return Task.FromResult(new FacebookUser { Id = Logins.Dequeue(), Permissions = new string[0] });
            }

            public Task Logout()
            {
                Logouts++;
                return Task.CompletedTask;
            }

            public Task<FacebookUser> GetMe()
            {
                if (SessionGone)
                    throw new FacebookUnauthorizedCallException("session gone");
                if (SessionLost)
                {
                    SessionLost = false;
                    throw new FacebookUnauthorizedCallException("session lost");
                }
                return Task.FromResult(new FacebookUser { Id = "me" });
            }

            public string[] GrantedPermissions => new string[0];
            public string Api => "test";
            public Task<HashSet<string>> RequestNewPermissions(IEnumerable<string> permissions) => throw new NotSupportedException();
            public Task<IEnumerable<FacebookFriend>> GetFriends() => throw new NotSupportedException();
            public Task<IEnumerable<FacebookFriend>> GetInvitableFriends(IEnumerable<string> excludedIds) => throw new NotSupportedException();
            public Task<IEnumerable<string>> GetCurrentPermissionsAsync() => throw new NotSupportedException();
            public Task PostToWall(string title, string caption, string description, string imageUrl, string objectUrl, string actionLink) => throw new NotSupportedException();
            public Task<bool> PostToWallViaDialog(string userId, string title, string caption, string description, string imageUrl, string objectUrl, string actionLink) => throw new NotSupportedException();
            public Task PostOg(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty) => throw new NotSupportedException();
            public Task<bool> PostOgViaDialog(string ogAction, Dictionary<string, string> ogStoryParams, string previewProperty) => throw new NotSupportedException();
            public Task<T> PostActivity<T>(string appId, Dictionary<string, string> parameters) => throw new NotSupportedException();
            public Task<int> SendAppRequest(string title, string message, IEnumerable<string> inviteTokens) => throw new NotSupportedException();
            public event Func<Task> DialogOpened { add { } remove { } }
            public event Func<Task> DialogClosed { add { } remove { } }
            public Task<bool> HasPermission(string permission) => throw new NotSupportedException();
            public Task<string> FetchDeferredAppLinkData() => throw new NotSupportedException();
        }

        [Fact]
        public async Task ALostSessionIsRenewedAndTheCallRepeated()
        {
            var facebook = new FakeFacebook();
            facebook.Logins.Enqueue("me");
            facebook.Logins.Enqueue("me");
            var facade = new FacebookFacade(facebook);

            await Assert.ThrowsAsync<FacebookUnauthorizedCallException>(() => facade.GetMe());
            await facade.Authenticate();
            facebook.SessionLost = true;

            Assert.Equal("me", (await facade.GetMe()).Id);
            Assert.Equal(1, facebook.Logouts);
            Assert.Empty(facebook.Logins);
        }

        [Fact]
        public async Task ACallStillUnauthorizedAfterRenewalFailsAndTheFacadeServesTheNext()
        {
            var facebook = new FakeFacebook();
            facebook.Logins.Enqueue("me");
            facebook.Logins.Enqueue("me");
            var facade = new FacebookFacade(facebook);
            await facade.Authenticate();
            facebook.SessionGone = true;

            await Assert.ThrowsAsync<FacebookUnauthorizedCallException>(() => facade.GetMe());
            facebook.SessionGone = false;

            Assert.Equal("me", (await facade.GetMe()).Id);
            Assert.Equal(1, facebook.Logouts);
        }

        [Fact]
        public async Task AnotherUserAfterRenewalBlocksCallsUntilAuthenticated()
        {
            var facebook = new FakeFacebook();
            facebook.Logins.Enqueue("me");
            facebook.Logins.Enqueue("other");
            facebook.Logins.Enqueue("other");
            var facade = new FacebookFacade(facebook);
            await facade.Authenticate();
            facebook.SessionLost = true;

            await Assert.ThrowsAsync<FacebookUserChangedException>(() => facade.GetMe());
            await Assert.ThrowsAsync<FacebookUserChangedException>(() => facade.GetMe());

            await facade.Authenticate();
            Assert.Equal("me", (await facade.GetMe()).Id);
        }
    }
}
