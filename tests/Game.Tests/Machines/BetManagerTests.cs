using System.Collections.Generic;
using Game.Tests.Shared;
using Xunit;

namespace Game.Tests.Machines
{
    public class BetManagerTests
    {
        [Fact]
        public void BetsStepAndWrapWithinThoseTheLevelUnlocks()
        {
            // At level 6 the 2000 bet is already retired (levelDisable 6) and the 5000 bet is not
            // open yet (levelId 9), so 1000 is the highest bet on offer.
            var bets = SharedKit.Bets(SharedKit.Session(6), 20, 50000,
                (1, 1, 100, 100), (2, 1, 100, 500), (3, 5, 100, 1000), (4, 5, 6, 2000), (5, 9, 100, 5000));
            var changes = new List<double>();
            bets.BetChanged += b => changes.Add(b.Value);

            Assert.Equal(1000, bets.CurrentBet.Value);

            bets.IncreaseBet();
            bets.DecreaseBet();
            bets.DecreaseBet();
            Assert.Equal(new[] { 100.0, 1000.0, 500.0 }, changes);
            Assert.Equal(20 * 1000, bets.MaxTotalBet);
            Assert.Equal(20 * 500, bets.TotalBet);
        }

        [Fact]
        public void AStakeOnlyFewerLinesReachIsReachedByLinesAloneAndKeepsTheBet()
        {
            // 20 lines at 1000: the lowest bet still stakes 100 x 20 = 2000, above the 1500 asked,
            // so only the lines can come down; the bet stays 1000.
            var bets = SharedKit.Bets(SharedKit.Session(6), 20, 20000, (1, 1, 100, 100), (2, 1, 100, 500), (3, 1, 100, 1000));
            Assert.Equal(20000, bets.TotalBet);

            Assert.True(new BRITEVEX.Machines.BetCalculator(bets).AdjustTotalBetTo(1500));

            Assert.Equal(1000, bets.CurrentBet.Value);
            Assert.Equal(1000, bets.TotalBet);
        }
    }
}
