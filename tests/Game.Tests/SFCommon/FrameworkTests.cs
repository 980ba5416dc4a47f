using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Platform;
using Evtero.Platform.Null;
using Newtonsoft.Json;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Network;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils.Polling.Implementation;
using Xunit;

namespace Game.Tests.SFCommon
{
    public class FrameworkTests
    {
        private class Item : ICancallable, IAcceptable
        {
            public int Cancelled;
            public int Accepted;

            public void Cancel() { Cancelled++; }

            public void Accept() { Accepted++; }
        }

        private class Answer : ControllerWithResultBase<int>
        {
            protected override void OnInitialize() { }

            protected override void OnStart() { Complete(42); }

            protected override void OnStop() { }

            protected override void OnDispose() { }
        }

        private class Parent : ControllerBase
        {
            public Answer Child = new Answer();

            protected override void OnInitialize() { AddController(Child); }

            protected override void OnStart() { }

            protected override void OnStop() { }

            protected override void OnDispose() { }
        }

        public class Dto
        {
            public int userId;
            public string name;
            public double[] bets;
        }

        private class TestGame : global::Evtero.Game
        {
            public TestGame(IPlatform platform) : base(platform) { }

            protected override void OnInitialize() { }
        }

        private class PackageResourceManager : ResourceManager
        {
            public PackageResourceManager(global::Evtero.Game game) : base(game) { }

            protected override string PackageName => "package.zip";
        }

        private static string Read(Stream stream)
        {
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public async Task ChildControllerCompletesWithItsResult()
        {
            var parent = new Parent();
            parent.Initialize();
            parent.Start();
            Assert.Equal(42, await parent.Child.Result);
            Assert.Same(parent, parent.Child.Parent);
        }

        [Fact]
        public void NavigationStackActsOnTheLastRegistered()
        {
            var stack = new NavigationStack();
            Assert.False(stack.CancelLast());
            var first = new Item();
            var second = new Item();
            stack.Register(first);
            stack.Register(second);
            Assert.True(stack.CancelLast());
            Assert.True(stack.AcceptLast());
            Assert.Equal(1, second.Cancelled);
            Assert.Equal(1, second.Accepted);
            stack.Unregister(second);
            stack.CancelLast();
            Assert.Equal(1, first.Cancelled);
        }

        [Theory]
        [InlineData(1024, 768, "4x3")]
        [InlineData(2560, 1440, "16x9")]
        [InlineData(1080, 1920, "16x9")]
        [InlineData(1280, 800, "5x3")]
        public void ScreenSettingsChoosesTheNearestAspect(int width, int height, string expected)
        {
            var settings = new ScreenSettings(width, height);
            Assert.Equal(expected, settings.ScreenRatio.AsAspectString());
            Assert.Equal(settings.ScreenRatio.Type, settings.SupportedAspectTypesByProximity[0]);
        }

        [Fact]
        public void JsonFormatterReadsBackADtoAndIgnoresUnknownFields()
        {
            var text = JsonConvert.SerializeObject(new Dto { userId = 7, name = "a", bets = new[] { 1.5, 2 } }).Replace("{", "{\"extra\":1,");
            var dto = (Dto)new JsonFormatter().Deserialize(typeof(Dto), text);
            Assert.Equal(7, dto.userId);
            Assert.Equal("a", dto.name);
            Assert.Equal(new[] { 1.5, 2 }, dto.bets);
        }

        [Fact]
        public void ResourceManagerOpensTheFoldersOfThePackageZip()
        {
            var root = Path.Combine(Path.GetTempPath(), "sfcommon-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "assets"));
            using (var zip = ZipFile.Open(Path.Combine(root, "assets", "package.zip"), ZipArchiveMode.Create))
            {
                void Add(string name, string text)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(text);
                }
                Add("scene.resolution", "768\n");
                Add("common.txt", "common");
                Add("ui/menu/title.txt", "title");
            }
            try
            {
                using (var platform = new NullPlatform(new PlatformOptions(), root, new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8)))
                using (var game = new TestGame(platform))
                using (var resources = new PackageResourceManager(game))
                {
                    Assert.Equal(768, resources.CoordinateSystemHeight);
                    var menu = resources.GetContentManager("ui/menu");
                    Assert.Equal("title", Read(menu.OpenStream("title.txt")));
                    Assert.Equal("common", Read(menu.OpenStream("common.txt")));
                    Assert.False(resources.ContentManagerExists("ui/missing"));
                    Assert.Throws<ResourceException>(() => resources.GetContentManager("ui/missing"));
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void PollingServiceRunsATaskOnItsPeriodAndRaisesItsUpdatesOnTheGameThread()
        {
            using (var platform = new NullPlatform(new PlatformOptions(), Path.GetTempPath(), new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8)))
            using (var game = new TestGame(platform))
            using (var service = new PollingService(game))
            {
                var calls = 0;
                var offThread = 0;
                var task = service.CreatePollingTask(TimeSpan.FromMilliseconds(200), async token =>
                {
                    await Task.Delay(10);
                    return ++calls;
                });
                task.DataUpdated += () => { if (!game.CheckAccess()) offThread++; };
                var view = (NullGameView)platform.GameView;
                var disposedAt = 0;
                var watch = System.Diagnostics.Stopwatch.StartNew();
                view.EndFrame += () =>
                {
                    if (disposedAt == 0 && calls >= 2)
                    {
                        task.Dispose();
                        disposedAt = calls;
                        watch.Restart();
                    }
                    if (watch.ElapsedMilliseconds > (disposedAt == 0 ? 5000 : 500))
                        view.Exit();
                };
                game.Run();

                Assert.Equal(2, disposedAt);
                Assert.Equal(disposedAt, calls);
                Assert.Equal(0, offThread);
            }
        }
    }
}
