using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Arena.Init;
using BRITEVEX.Shared.Settings;
using Core.Http;
using Core.Network;
using Core.Settings;
using Evtero;
using Evtero.Content;
using Evtero.Platform;
using Evtero.Platform.Null;
using Evtero.Storage;
using SF.Common.Resources;
using Xunit;

namespace Game.Tests.Arena
{
    public class StageConfigTests
    {
        private const string BundledVsPath = "http://127.0.0.1:17014/vs/";

        private class TestGame : global::Evtero.Game
        {
            public TestGame(IPlatform platform) : base(platform) { }
            protected override void OnInitialize() { }
        }

        /// <summary>
        /// The app's package folder as the resource manager sees it.
        /// </summary>
        private class PackageResources : IResourceManager
        {
            private readonly global::Evtero.Game _game;

            public PackageResources(global::Evtero.Game game)
            {
                _game = game;
            }

            public int CoordinateSystemHeight => 720;
            public Version RemoteAssetsVersion => new Version(1, 0);

            public IHierarchicContentManager GetContentManager(string path)
            {
                var root = Path.Combine(ArenaKit.RepoRoot, "010_BRITEVEX/Assets/solmetor-package", path);
                return new HierarchicContentManager(null, new ContentManager(_game, new FileStorage(root)));
            }

            public bool ContentManagerExists(string path) => true;
            public void AddExternalResourcesAs(IFileStorage storage, string id, bool isBinary) { }
            public void RemoveExternalResource(string id) { }
            public void Dispose() { }
        }

        private class HttpSettingsProvider : IHttpSettingsProvider
        {
            public HttpSettings GetHttpSettings() => new HttpSettings { HttpTimeout = TimeSpan.FromSeconds(10) };
        }

        [Fact]
        public async Task TheStageConfigIsReadAndAnOutdatedOrUnreachableOneGivesWayToTheBundledCopy()
        {
            string version = "3.1.0";
            using (var platform = new NullPlatform(new PlatformOptions(), Path.GetTempPath(), new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8)))
            using (var game = new TestGame(platform))
            using (var server = new YamlServer(() => $"config:\n  version: \"{version}\"\nstage_data:\n  vs_server_path: \"stage\"\n"))
            {
                var http = new HttpClientFactory(new ProxyConfiguratorStub(), new HttpClientHandlerFactory(), new HttpSettingsProvider(), new IDelegatingHandlerFactory[0]);
                var settings = new AppSettings(new ApplicationSettingsProvider(new Game.Tests.Shared.Storage()), new ApplicationSecureSettingsProvider(new SecuredStorageStub()));
                var configurator = new StageConfigurator(new Game.Tests.Shared.Device(), new PackageResources(game), new HttpService(http.Create, new HttpThrottler(true, 1)), settings);

                var stage = await configurator.LoadStageDynamicConfig(server.Url + "Prod.yml", CancellationToken.None);
                Assert.Equal("stage", stage.Get<string>("stage_data:vs_server_path"));
                Assert.Null(settings.IsLocalDynamicConfig.Value);

                version = "1.0";
                var outdated = await configurator.LoadStageDynamicConfig(server.Url + "Prod.yml", CancellationToken.None);
                Assert.Equal(BundledVsPath, outdated.Get<string>("stage_data:vs_server_path"));
                Assert.True(settings.IsLocalDynamicConfig.Value);

                server.Dispose();
                var unreachable = await configurator.LoadStageDynamicConfig(server.Url + "Prod.yml", CancellationToken.None);
                Assert.Equal(BundledVsPath, unreachable.Get<string>("stage_data:vs_server_path"));
            }
        }

        /// <summary>
        /// Answers every GET on 127.0.0.1 with the YAML text the test gives.
        /// </summary>
        private sealed class YamlServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly Func<string> _answer;

            public YamlServer(Func<string> answer)
            {
                _answer = answer;
                int port;
                using (var probe = new TcpListener(IPAddress.Loopback, 0))
                {
                    probe.Start();
                    port = ((IPEndPoint)probe.LocalEndpoint).Port;
                }
                Url = $"http://127.0.0.1:{port}/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                Task.Run(Serve);
            }

            public string Url { get; }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var body = Encoding.UTF8.GetBytes(_answer());
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                if (_listener.IsListening)
                    _listener.Close();
            }
        }
    }
}
