using Evtero;
using Evtero.Scene.V2.Widgets;
using Game.Tests.Evtero;
using SOLMETOR.UI.Controls;
using Xunit;

namespace Game.Tests.UI
{
    /// <summary>
    /// The gift and friend lists' progress bar, shown in place of a scroll bar.
    /// </summary>
    public class ScrollProgressTests
    {
        [Fact]
        public void TheProgressBarShowsThePositionOnlyWhileTheContentScrolls()
        {
            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var progress = new ProgressBar(game);
                var scroll = new ScrollArea(game, new Size(100, 800)) { BoundingRect = new Rectangle(0, 0, 100, 500) };
                progress.AddChild(SolmetorMvcUtils.CreateSliderForScroll(null, scroll, progress));
                scroll.Initialize();

                Assert.True(progress.Visible);
                scroll.ContentOffset = new Vector2D(0, 150);
                Assert.Equal(0.5f, progress.Numeric.Value);

                scroll.ContentSize = new Rectangle(0, 0, 100, 400);
                Assert.False(progress.Visible);
            }
        }
    }
}
