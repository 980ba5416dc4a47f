using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Gifts.Facade;
using SF.Common.SocialNetwork;
using Xunit;

namespace Game.Tests.Shared
{
    public class GiftTests
    {
        private class Network : ISocialNetwork
        {
            public readonly List<string> Invited = new List<string>();
            public string InvitationText;

            public string[] GrantedPermissions => new string[0];
            public string Api => "test";
            public UserAvatarUriDelegate GetUserAvatarUriDelegate => null;
            public Task<SocialNetworkUserInfo> AuthenticateAsync(bool ignoreCachedToken) => Task.FromResult(new SocialNetworkUserInfo());
            public Task LogoutAsync() => Task.CompletedTask;
            public Task<bool> HasPermission(SocialNetworkPermission permission) => Task.FromResult(true);
            public Task<bool> AcquirePermission(string source, params SocialNetworkPermission[] permissions) => Task.FromResult(true);
            public Task<SocialNetworkUserInfo> GetMe() => Task.FromResult(new SocialNetworkUserInfo());
            public Task<IReadOnlyList<SocialNetworkFriend>> GetFriends(SocialNetworkFriend.Kind kind) => Task.FromResult<IReadOnlyList<SocialNetworkFriend>>(new SocialNetworkFriend[0]);
            public Task PostToWall(PostToWallMessage message, bool requestPermission) => Task.CompletedTask;
            public Task<bool> PostToWallViaDialog(PostToWallMessage message) => Task.FromResult(false);
            public Task PostOg(string ogAction, Dictionary<string, string> parameters, string previewProperty, bool requestPermission) => Task.CompletedTask;
            public SocialNetworkUserInfo CurrentSession => null;
            public Task<ValueResponse> ProvideSocialPublishPermissions(SF.Common.UI.IViewContext viewContext) => Task.FromResult(ValueResponse.Invalid);

            public Task<int> InviteFriendsAsync(SocialMessage message, IEnumerable<string> friendIds)
            {
                InvitationText = message.Text;
                Invited.AddRange(friendIds);
                return Task.FromResult(Invited.Count);
            }
        }

        [Fact]
        public async Task SentGiftsMarkTheirReceiversOnlyWhenTheServerTakesThemAndCollectReadsTheCoupon()
        {
            var sendCode = 1008;
            using (var server = new LocalServer((call, f) =>
                call == "collect"
                    ? "{\"giftTypeId\":1,\"quantity\":2500,\"token\":\"" + f["token"] + "\",\"senderSnId\":\"f9\"}"
                    : "{\"result\":{\"couponId\":3,\"couponToken\":\"c3\"},\"code\":" + sendCode + "}"))
            {
                var session = SharedKit.Session();
                session.SocialNetworkProfile = new SocialNetworkUserInfo { Id = "me", FirstName = "Ann", LastName = "Lee" };
                var network = new Network();
                var gifts = new GiftManager(session, network, SharedKit.Lobby(SharedKit.Requests(SharedKit.Config(server)), session));

                await Assert.ThrowsAsync<ApiResponseException>(() => gifts.SendGift(CouponType.Coins, new[] { "f1", "f2" }));
                Assert.True(gifts.CanSendGiftTo("f1"));
                Assert.Empty(network.Invited);

                sendCode = 0;
                await gifts.SendGift(CouponType.Coins, new[] { "f1", "f2" });
                Assert.False(gifts.CanSendGiftTo("f1"));
                Assert.True(gifts.CanSendGiftTo("f3"));
                Assert.Equal(new[] { "f1", "f2" }, network.Invited);
                Assert.Equal("FREE coins for you. Enjoy!", network.InvitationText);
                var send = server.Calls.Last(c => c.Key == "createAndSendCoupon.do").Value;
                Assert.Equal("f1,f2", send["recieversCSL"]);
                Assert.Equal("Coins", send["couponTypeId"]);

                var coupon = await gifts.CollectGift("t5");
                Assert.Equal(2500, coupon.quantity);
                Assert.Equal("t5", coupon.token);
                Assert.Equal("f9", coupon.senderSnId);
            }
        }
    }
}
