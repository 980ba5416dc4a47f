using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using Game.Tests.Shared;
using SOLMETOR.Areas.EarthQuake;
using Xunit;

namespace Game.Tests.Areas
{
    /// <summary>
    /// The earthquake styling follows the server's EQ2 feature, not its earthquake UI feature.
    /// </summary>
    public class EarthQuakeTests
    {
        [Fact]
        public void TheTournamentsPanelKeepsItsDefaultLookWhenTheServerEnablesOnlyTheEarthquakeUi()
        {
            var session = SharedKit.Session();
            session.SetFeatures(new[] { new FeatureDto { featureId = (int)GameFeature.EarthquakeUi } });
            var defaults = 0;

            // Without EQ2 the panel itself is never touched, so none is needed here.
            ((global::UI.Common.Tournaments)null).WithEarthQuake(session, true, () => defaults++);

            Assert.Equal(1, defaults);
        }
    }
}
