using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using BRITEVEX.Arena.Arena.AgeGate;
using BRITEVEX.Shared.Settings;
using DynamicConfig;
using Xunit;

namespace Game.Tests.Arena
{
    public class AgeGateTests
    {
        private class Gate : AgeGateControllerBase
        {
            public Gate(IDynamicConfig config, ApplicationSettingsProvider settings) : base(config, settings)
            {
            }

            public void Enter(int age) => Validate(age);
            public bool Banned => IsBanned;
            public TimeSpan Wait => WaitLeft;
        }

        [Fact]
        public async Task AnAgeUnderTheMinimumIsDeniedAskedAgainOnLaterLaunchesAndBannedAtTheMaximum()
        {
            var config = DynamicConfigFactory.CreateConfig(new MemoryStream(Encoding.UTF8.GetBytes(
                "age_gate:\n  is_enabled: true\n  min_age_years: 21\n  max_count: 2\n  wait_hours: 24\n")));
            config.Build(new DynamicConfigOptions());
            var storage = new Game.Tests.Shared.Storage();

            var adult = new Gate(config, new ApplicationSettingsProvider(storage));
            adult.Enter(21);
            Assert.Equal(AgeGateResult.AccessGranted, await adult.Result);
            Assert.False(new ApplicationSettingsProvider(storage).HasProperty<int>("AppSettingsAgeGateValidateCount"));

            var minor = new Gate(config, new ApplicationSettingsProvider(storage));
            minor.Enter(18);
            Assert.Equal(AgeGateResult.AccessDenied, await minor.Result);
            Assert.True(new ApplicationSettingsProvider(storage).HasProperty<int>("AppSettingsAgeGateValidateCount"));
            Assert.InRange(minor.Wait, TimeSpan.FromHours(23), TimeSpan.FromHours(24));
            Assert.False(minor.Banned);

            new Gate(config, new ApplicationSettingsProvider(storage)).Enter(20);
            Assert.True(new Gate(config, new ApplicationSettingsProvider(storage)).Banned);
        }
    }
}
