using System.Linq;
using System.Threading.Tasks;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.Server.Model;
using Xunit;

namespace Game.Tests.Shared
{
    public class ApiTests
    {
        [Fact]
        public async Task CallGoesOutAsAFormAndTheMainEnvelopeIsReadOrItsErrorCodeRaised()
        {
            var code = 0L;
            using (var server = new LocalServer((call, f) => code == 0
                ? SharedKit.Main("{\"balance\":1500.5,\"level\":4,\"first_name\":\"" + f["user_id"] + "\"}")
                : SharedKit.MainError(code)))
            {
                var api = new LobbyRawApi(SharedKit.Requests(SharedKit.Config(server)), new Device());
                var session = ServerSession.CreateStandalone("42", "s9", ClientType.AndroidGoogleStandalone);

                var user = await api.GetUserInfo(session);

                Assert.Equal(1500.5, user.balance);
                Assert.Equal(4, user.level);
                Assert.Equal("42", user.first_name);
                var call = Assert.Single(server.Calls);
                Assert.Equal("GET_USER_INFO", call.Key);
                Assert.Equal("s9", call.Value["session_id"]);
                Assert.Equal("3.1.0", call.Value["app_version"]);

                code = -702;
                await Assert.ThrowsAsync<ForceUpdateException>(() => api.GetUserInfo(session));
                code = -16;
                await Assert.ThrowsAsync<ServerUnderMaintenanceException>(() => api.GetUserInfo(session));
                code = -11;
                var other = await Assert.ThrowsAsync<ApiResponseException>(() => api.GetUserInfo(session));
                Assert.Equal(-11, other.ErrorCode);
            }
        }

        [Fact]
        public async Task AnAllowedErrorCodeComesBackInTheResponseAndASuccessWithoutDataIsRefused()
        {
            string answer = null;
            using (var server = new LocalServer((call, f) => answer))
            {
                var api = SharedKit.Lobby(SharedKit.Requests(SharedKit.Config(server)), SharedKit.Session());

                answer = "{\"result\":null,\"resultCode\":-999,\"code\":0}";
                var tier = await api.GetUserTierInfoSafe();
                Assert.False(tier.IsSuccessful);
                Assert.Equal(-999, tier.ErrorCode);

                answer = "{\"result\":null,\"resultCode\":0,\"code\":0}";
                await Assert.ThrowsAsync<BadResponseException>(() => api.GetUserTierInfoSafe());
            }
        }

        [Fact]
        public async Task APromotionWithoutItsDataIsReadAsInactiveAndTheRestOfTheListStillArrives()
        {
            using (var server = new LocalServer((call, f) =>
                "[{\"id\":1,\"type\":\"xp\",\"active\":true,\"due\":0}," +
                "{\"id\":2,\"type\":\"blast\",\"active\":true,\"due\":0,\"data\":{\"promotionIndicators\":\"A,B\",\"level\":3}}]"))
            {
                var api = SharedKit.Lobby(SharedKit.Requests(SharedKit.Config(server)), SharedKit.Session());

                var promotions = (await api.GetAllActivePromotions()).ToList();

                Assert.Equal(2, promotions.Count);
                Assert.Null(promotions[0].data);
                Assert.False(promotions[0].active);
                Assert.True(promotions[1].active);
                Assert.Equal(new[] { "A", "B" }, promotions[1].data.Indicators);
            }
        }
    }
}
