using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Communicator.Core;
using Xunit;

namespace Game.Tests.Shared
{
    public class LoginTests
    {
        [Fact]
        public async Task GuestLoginRegistersAnUnknownDeviceOnceAndThenLogsIn()
        {
            var registered = false;
            using (var server = new LocalServer((call, f) =>
            {
                if (call == "ALTERNATIVE_REGISTER")
                {
                    registered = true;
                    return SharedKit.Main("{\"user_id\":501,\"session_id\":77}");
                }
                return registered
                    ? SharedKit.Main("{\"user_id\":\"501\",\"session_id\":\"77\",\"welcome_bonus\":5000}")
                    : SharedKit.MainError(-10000);
            }))
            {
                var config = SharedKit.Config(server);
                var settings = SharedKit.AppSettings();
                var events = SharedKit.Events(config);
                var registrations = new List<LoginMode>();
                events.UserRegistered.Subscribe(registrations.Add);
                var facade = SharedKit.Auth(config, settings, events);

                var first = await facade.LoginWithStandalone();
                var second = await facade.LoginWithStandalone();

                Assert.Equal(new[] { "ALTERNATIVE_LOGIN", "ALTERNATIVE_REGISTER", "ALTERNATIVE_LOGIN", "ALTERNATIVE_LOGIN" }, server.Calls.Select(c => c.Key));
                var register = server.Calls[1].Value;
                Assert.Equal("device-1", register["udid"]);
                Assert.Equal(settings.Guid.Value, register["guid"]);
                Assert.Equal("133", register["client_type_id"]);
                Assert.Equal("501", first.Session.UserId);
                Assert.Equal("77", first.Session.SessionId);
                Assert.Equal(LoginMode.Standalone, first.LoginMode);
                Assert.Equal(5000, first.WelcomeBonus);
                Assert.True(first.IsFirstLogin);
                Assert.False(second.IsFirstLogin);
                Assert.Equal(new[] { LoginMode.Standalone }, registrations);
            }
        }
    }
}
