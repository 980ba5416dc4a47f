using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Bonus;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.Common;
using Game.Tests.Shared;
using SOLMETOR.Areas.Bonus;
using Xunit;

namespace Game.Tests.Areas
{
    /// <summary>
    /// The hourly bonus collect against a local server.
    /// </summary>
    public class HourlyBonusTests
    {
        [Fact]
        public async Task ACollectAnswerWithoutTheNextStepHasItFetchedBeforeTheCollectIsShown()
        {
            using (var server = new LocalServer((call, f) => SharedKit.ClientApi(call == "collectBonus.do"
                ? "{\"balance\":5000,\"bonusValue\":1000}"
                : "{\"specialBonusCounter\":3,\"timeToNextBonus\":3600}")))
            {
                var session = SharedKit.Session();
                session.SetFeatures(new FeatureDto[0]);
                var service = new SpecialBonusService(new BonusApi(SharedKit.Requests(SharedKit.Config(server)), session), session, new ExecutionStrategies(null, null, null));
                var shown = "";

                await service.Collect(null, () => shown = "error", () => Task.FromResult(shown = "already collected"),
                    (value, step) => Task.FromResult(shown = value + " at step " + step), CancellationToken.None);

                Assert.Equal("1000 at step 3", shown);
                Assert.Equal(5000, session.Balance);
                Assert.True(service.ReadyTime > DateTime.Now.AddMinutes(59));
                Assert.Equal(new[] { "collectBonus.do", "checkForHourlyBonus.do" }, server.Calls.Select(c => c.Key));
            }
        }
    }
}
