using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.RateUs;
using BRITEVEX.Shared.Settings;
using Xunit;

namespace Game.Tests.Shared
{
    public class RateUsTests
    {
        [Fact]
        public async Task AfterTheRateUsPopupTheWinsReportTheAnswerThatDecidesTheLikeUsPrompt()
        {
            var session = SharedKit.Session(level: 10);
            session.SetFeatures(new[] { new FeatureDto { featureId = (int)GameFeature.RateUs } });
            var rateUs = new RateUsService(new UserSettingsProvider(new Storage()), new UserPerVersionSettingsProvider(new Storage()),
                null, session, SharedKit.Config("http://127.0.0.1:1/"));
            var win = new HistoryItemLight { rank = 1 };
            Assert.Equal(RateUsReason.None, await rateUs.TournamentsWin(win));

            // Stars in the popup, as the rate-us controller stores them: the tournament win skips like-us.
            rateUs.RateUs(WaitMode.End_ButRetryLater);
            Assert.Equal(RateUsReason.UserDidChoice, await rateUs.TournamentsWin(win));
            Assert.Equal(RateUsReason.None, await rateUs.CanShowRateUs());

            // A close: the spin-of-fortune win reports it ignored.
            rateUs.RateUs(WaitMode.End_ButMayRetry);
            Assert.Equal(RateUsReason.Ignored, await rateUs.SpinOfFortuneWin());
        }
    }
}
