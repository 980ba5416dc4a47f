using BRITEVEX.Shared.API.Model.Lobby;
using Evtero;
using Evtero.Scene.V2;
using Game.Tests.Evtero;
using VDS.Areas.MachineScreen.Components.Jackpots;
using Xunit;

namespace Game.Tests.Slots
{
    /// <summary>
    /// A machine's progressive jackpot as the server sends it: the prize plus the multiplier's share
    /// of the total bet, counted up when it grows, only the bet share during free spins.
    /// </summary>
    public class JackpotTests
    {
        private sealed class Field : IJackpotUpdater
        {
            public string Text;

            public void UpdateJackpotValue(JackpotPrizeObject jackpot, string jackpotValue)
            {
                Text = jackpotValue;
            }
        }

        private static GameJackpotDto Jackpot(double prize)
        {
            return new GameJackpotDto { id = 1, prize = prize, combinationMultiplier = 50 };
        }

        [Fact]
        public void ThePrizeTakesTheBetShareCountsUpWhenItGrowsAndFreeSpinsShowOnlyTheBetShare()
        {
            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var scene = new SceneObject(game);
                var pulse = (ManualFramePulse)scene.FramePulse;
                var field = new Field();
                var jackpot = new JackpotPrizeObject(scene, Jackpot(1000), 2, field);

                jackpot.UpdateTotalBet(4);
                Assert.Equal("$1,200", field.Text);

                jackpot.UpdateJackpotInfo(Jackpot(1800));
                pulse.Pulsate(1, 10000);
                Assert.NotEqual("$1,200", field.Text);
                Assert.NotEqual("$2,000", field.Text);
                // A bet raised during the count-up is folded in: 2 more times 50.
                jackpot.UpdateTotalBet(6);
                pulse.Pulsate(2, 10000);
                pulse.Pulsate(3, 10000);
                Assert.Equal("$2,100", field.Text);
                Assert.Equal(2000, jackpot.FullPrize);

                jackpot.UpdateJackpotInfoOnFreeSpin(Jackpot(1800));
                Assert.Equal("$300", field.Text);
            }
        }
    }
}
