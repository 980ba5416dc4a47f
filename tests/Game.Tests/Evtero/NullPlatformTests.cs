using System;
using System.IO;
using System.Threading.Tasks;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Platform;
using Evtero.Platform.Null;
using Evtero.Utils;
using Xunit;

namespace Game.Tests.Evtero
{
    public class NullPlatformTests
    {
        internal class TestGame : global::Evtero.Game
        {
            public TestGame(IPlatform platform) : base(platform) { }
            protected override void OnInitialize() { }
        }

        internal class CountingComponent : GameComponent
        {
            public int Updates;
            public int StopAfter = int.MaxValue;
            public CountingComponent(global::Evtero.Game game) : base(game) { }

            public override void Update(GameTime time)
            {
                Game.VerifyAccess();
                if (++Updates == StopAfter)
                    Game.Terminate();
            }
        }

        internal static NullPlatform Platform()
        {
            return new NullPlatform(new PlatformOptions(), Path.GetTempPath(), new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8));
        }

        [Fact]
        public void GameRunsFramesOnTheNullPlatform()
        {
            using (var platform = Platform())
            using (var game = new TestGame(platform))
            {
                var component = new CountingComponent(game) { StopAfter = 5 };
                game.AddComponent(component);
                float width = 0;
                var grow = new InterpolateIntervalAction<float>().WithParameters(40, 0f, 100f, MathHelper.LinearInterpolation, v => width = v);
                var activator = new ActionActivator(game.FramePulse, new SequenceInterval(new EmptyIntervalAction(10), grow));
                var marshalled = 0;
                platform.LoadingThreadEnvironment.MarshalAsync(() => marshalled++);
                activator.Start();

                game.Run();

                Assert.Equal(5, component.Updates);
                Assert.Equal(5, game.TotalFrames);
                Assert.Equal(1, marshalled);
                Assert.True(game.TotalTime >= TimeSpan.FromMilliseconds(50));
                Assert.Equal(100f, width);
                Assert.False(activator.Started);
            }
        }

        [Fact]
        public void BackgroundWorkerStartReturnsWhenTheStartCallbackThrows()
        {
            var gameThread = new GameThreadEnvironment();
            var worker = new BackgroundWorker(gameThread, new SecondGfxThreadEnvironment(gameThread));
            worker.ThreadStartedCallback = () => throw new InvalidOperationException("start failed");

            Assert.True(Task.Run(() => worker.Start()).Wait(TimeSpan.FromSeconds(10)));
        }
    }
}
