using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Analytics.AppsFlyer;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.SessionTracking;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Auth;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.RegistrationReminders;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using Communicator.Core;
using Core.Http;
using Core.Network;
using Core.Settings;
using DynamicConfig;
using Evtero.Content;
using Evtero.Storage;
using SF.Common.Env;
using SF.Common.EventStreaming;
using SF.Common.Network;
using SF.Common.Resources;

namespace Game.Tests.Shared
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers each call (its cmd field, else the last path
    /// segment) with the body the test gives, and keeps the fields of every request.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<string, Dictionary<string, string>, string> _answer;

        public readonly List<KeyValuePair<string, Dictionary<string, string>>> Calls = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public LocalServer(Func<string, Dictionary<string, string>, string> answer)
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
                var fields = new Dictionary<string, string>();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = await reader.ReadToEndAsync();
                foreach (var values in new[] { context.Request.QueryString, HttpUtility.ParseQueryString(body) })
                    foreach (var key in values.AllKeys)
                        if (key != null)
                            fields[key] = values[key];
                string cmd;
                var call = fields.TryGetValue("cmd", out cmd) ? cmd : context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
                lock (Calls)
                    Calls.Add(new KeyValuePair<string, Dictionary<string, string>>(call, fields));
                var answer = Encoding.UTF8.GetBytes(_answer(call, fields) ?? "{}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    internal static class SharedKit
    {
        public static IDynamicConfig Config(LocalServer server, string extraYaml = "")
        {
            return Config(server.Url, extraYaml);
        }

        public static IDynamicConfig Config(string url, string extraYaml = "")
        {
            var yaml = $@"
other:
  assets_cache_id: 1
stage_data:
  vs_server_path: {url}vs/
  capi_server_path: {url}capi/
  coupon_server_path: {url}coupon/
  data_path: {url}data/
  icons_path: icons/
  machine_unlock_background_path: unlock/
  remote_resources_path: res/
{extraYaml}";
            var config = DynamicConfigFactory.CreateConfig(new MemoryStream(Encoding.UTF8.GetBytes(yaml)));
            config.Build(new DynamicConfigOptions());
            return config;
        }

        public static ApiRequestManager Requests(IDynamicConfig config)
        {
            var http = new HttpClientFactory(new ProxyConfiguratorStub(), new HttpClientHandlerFactory(), new Settings(), new IDelegatingHandlerFactory[0]);
            return new ApiRequestManager(new JsonFormatter(), new HttpService(http.Create, new HttpThrottler(true, 1)),
                new UriResolver(config, new Resources(), null), null);
        }

        public static GameSession Session(int level = 1, double balance = 1000)
        {
            var session = new GameSession(ServerSession.CreateStandalone("7", "s1", ClientType.AndroidGoogleStandalone), LoginMode.Standalone, false);
            session.SetUser(new BRITEVEX.Shared.API.Model.Lobby.GetUserInfoResponse { level = level, balance = balance, experience = 10 });
            return session;
        }

        /// <summary>
        /// Bets as the NRE start answer gives them, each with the level it retires at:
        /// (id, levelId, levelDisable, value). The current bet is the lowest whose total on the
        /// given lines reaches currentTotal, within what the level allows.
        /// </summary>
        public static BRITEVEX.Machines.BetManager Bets(GameSession session, int lines, int currentTotal, params (int id, int levelId, int levelDisable, double value)[] bets)
        {
            var features = new List<NreGameFeature> { new NreGameFeature { id = 1, value = 1, levelId = 1, levelDisable = 1000, type = "MULTIPLIER" } };
            foreach (var bet in bets)
            {
                features.Add(new NreGameFeature { id = bet.id, levelId = bet.levelId, levelDisable = bet.levelDisable, value = bet.value, type = "BET" });
            }
            var start = new NreStartGameResponse
            {
                linesCount = lines,
                gameFeatures = features.ToArray(),
                lastSpinResult = new NreSpinResult { linesCount = lines, betMultiplier = new NreBet { id = 1, value = 1 } }
            };
            var manager = new BRITEVEX.Machines.NreBetManager(session) { SupportedFeatures = BRITEVEX.Machines.Features.Lines | BRITEVEX.Machines.Features.Bet };
            manager.Initialize(new BRITEVEX.Machines.Networking.Model.StartGameResponseEx { RawResponse = start }, currentTotal);
            return manager;
        }

        public static LobbyApi Lobby(ApiRequestManager requests, GameSession session)
        {
            return new LobbyApi(requests, new Device(), session, null, new Ids(), AppSettings());
        }

        public static AppSettings AppSettings()
        {
            return new AppSettings(new ApplicationSettingsProvider(new Storage()), new ApplicationSecureSettingsProvider(new SecuredStorageStub()));
        }

        public static SessionEventAggregator Events(IDynamicConfig config)
        {
            return new SessionEventAggregator(new EventStreamingInitializer(new EventStreaming(), new Device(), null, config, null, null, null, null));
        }

        /// <summary>The login facade over the program's AuthenticationApi, as the app wires it.</summary>
        public static AuthenticationFacade Auth(IDynamicConfig config, AppSettings settings, SessionEventAggregator events)
        {
            var tracking = new SessionTrackingService(new SessionTrackingParameters(new ApplicationSettingsProvider(new Storage())), new RootEventAggregator(), null, config);
            var api = new AuthenticationApi(Requests(config), new Device(), new Ids(), settings, tracking, new AppsFlyerStub());
            return new AuthenticationFacade(events, api, null, new Device(), settings, new RegistrationReminderSettings(), (s, m, n) => new GameSession(s, m, n), null);
        }

        public static string Main(string result)
        {
            return "{\"result\":" + result + ",\"service\":{\"errorCode\":0,\"code\":0}}";
        }

        public static string MainError(long code)
        {
            return "{\"result\":null,\"service\":{\"errorCode\":" + code + ",\"code\":" + code + "}}";
        }

        public static string ClientApi(string result)
        {
            return "{\"result\":" + result + ",\"resultCode\":0,\"code\":0}";
        }

        private class Settings : IHttpSettingsProvider
        {
            public HttpSettings GetHttpSettings() => new HttpSettings { HttpTimeout = TimeSpan.FromSeconds(10) };
        }

        private class Resources : IResourceManager
        {
            public int CoordinateSystemHeight => 720;
            public Version RemoteAssetsVersion => new Version(1, 0);
            public IHierarchicContentManager GetContentManager(string path) => null;
            public bool ContentManagerExists(string path) => false;
            public void AddExternalResourcesAs(IFileStorage storage, string id, bool isBinary) { }
            public void RemoveExternalResource(string id) { }
            public void Dispose() { }
        }
    }

    internal class Storage : IKeyValueStorage
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public T Get<T>(string key, T defaultValue)
        {
            T value;
            return TryGet(key, out value) ? value : defaultValue;
        }

        public bool TryGet<T>(string key, out T value)
        {
            object stored;
            var found = _values.TryGetValue(key, out stored) && stored is T;
            value = found ? (T)stored : default(T);
            return found;
        }

        public void Put<T>(string key, T value) => _values[key] = value;
        public void Clear() => _values.Clear();
        public bool IsSet<T>(string key) => _values.ContainsKey(key) && _values[key] is T;
        public void Remove(string key) => _values.Remove(key);
        public IList<string> GetAllKeys() => new List<string>(_values.Keys);
    }

    internal class Device : IDeviceInfo
    {
        public string ApplicationVersion => "3.1.0";
        public string DeviceUniqueIdentifier => "device-1";
        public string OsName => "Android";
        public string DeviceName => "Test";
        public string OsVersion => "9";
        public long TotalMemory => 0;
        public long MemoryUsage => 0;
        public long AvailableFreeSpace => 1 << 30;
        public string Carrier => "";
        public double TimeZoneOffset => 0;
        public bool IsLimitAdTrackingEnabled => false;
        public ClientType StandaloneClientType => ClientType.AndroidGoogleStandalone;
        public ClientType SocialNetworkClientType => ClientType.AndroidGoogle;
        public ResourceFormat ResourceFormat => default(ResourceFormat);
        public PlatformType PlatformType => default(PlatformType);
        public ServerPlatformType ServerPlatformType => ServerPlatformType.AndroidGoogle;
        public PoPlatformType PoPlatformType => PoPlatformType.Google;
        public string ServerPlatformName => "android";
        public DeviceType HardwareDeviceType => default(DeviceType);
        public DeviceType ResourcesDeviceType => default(DeviceType);
        public string[] PlatformConfigPrefixes => new string[0];
        public PaymentMethods PaymentMethod => default(PaymentMethods);
    }

    internal class Ids : IIdService
    {
        public Task FillIdentificationAsync(IDeviceIdentification identification)
        {
            identification.Udid = "device-1";
            return Task.CompletedTask;
        }

        public string CalculateFootprint() => "udid=device-1";
    }
}
