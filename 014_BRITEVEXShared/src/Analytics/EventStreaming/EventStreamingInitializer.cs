/*
 * Sets up the shared event stream: it fills the stream's global fields from dynamic config and
 * device info, and it loads the stream configuration from bundled content when none is set yet.
 * Init first moves to the game thread, because InitAsync asserts that it runs on the main thread,
 * and only then registers variables and configuration. InitGameSession is a separate, later step
 * that adds per-user fields from the GameSession it receives. Values passed as plain strings are
 * fixed when set. Delegates let the stream read loyalty, sound, network, clock and session values
 * each time it invokes them.
 */
using System;
using System.Runtime.CompilerServices;
using Autofac;
using Core.Http;
using DynamicConfig;
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Src.Utils;
using SF.Common.EventStreaming;
using SF.Common.Network;
using SF.Common.Resources;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.UI;

namespace BRITEVEX.Shared.Analytics.EventStreaming
{
    public class EventStreamingInitializer
    {
        /// <summary>
        /// Created once per process by the static initializer, so every instance and every event in
        /// one run share the same client_runtime_guid, and a restart yields a new one.
        /// </summary>
        static readonly string RuntimeGuid = Guid.NewGuid().ToString();

        readonly IEventStreaming _eventStreaming;
        readonly IDeviceInfo _deviceInfo;
        readonly IComponentContext _componentContext;
        readonly IDynamicConfig _dynamicConfig;
        readonly INetworkConnectionManager _networkConnectionManager;
        readonly IResourceManager _resourceManager;
        readonly HttpClientFactory _httpClientFactory;
        readonly Game _game;

        readonly string FacebookSnTypeId = "2";
        readonly string StandaloneSnTypeId = "5";

        /// <summary>
        /// Fallbacks used by InitVariables only when dynamic config has no event_streaming:game_id
        /// or event_streaming:game_type_id.
        /// </summary>
        readonly int DefaultEnvironmentId = 18;
        readonly int DefaultGameTypeId = 10;

        /// <summary>
        /// Assigned from outside after construction; until then the loyalty and sound getters below
        /// throw internally and report an empty string.
        /// </summary>
        public LoyaltyService LoyaltyService { get; set; }
        public GamerSettings GamerSettings { get; set; }

        public EventStreamingInitializer(
            IEventStreaming eventStreaming,
            IDeviceInfo deviceInfo,
            IComponentContext componentContext,
            IDynamicConfig dynamicConfig,
            INetworkConnectionManager connectionManager,
            IResourceManager resourceManager,
			HttpClientFactory httpClientFactory,
            Game game)
        {
            _eventStreaming = eventStreaming;
            _deviceInfo = deviceInfo;
            _componentContext = componentContext;
            _dynamicConfig = dynamicConfig;
            _networkConnectionManager = connectionManager;
            _resourceManager = resourceManager;
            _httpClientFactory = httpClientFactory;
            _game = game;
        }

		/// <summary>
		/// The await moves the rest of the method onto the game thread environment before InitAsync
		/// runs; calling InitAsync from another thread would fail its main-thread guard. Being
		/// async void, callers cannot await completion.
		/// </summary>
		public async void Init()
        {
            await SwitchContext.To(_game.Platform.GameThreadEnvironment);

            InitAsync();
        }

        void InitAsync()
        {
            Guard.EnsureThread(Guard.ThreadType.Main, "");

            // Variables are registered on every call, but the block below runs only while the
            // stream has no Config, so a repeated Init refreshes fields and keeps the existing
            // sender and dispatch settings.
            InitVariables();

            if (_eventStreaming.Config == null)
            {
                var manager = _resourceManager.GetContentManager("EventStream");

                // The stream and reader are disposed before the content manager is unloaded; the
                // sender, 10-second dispatch period and batch size of 10 are applied only together
                // with this first configuration.
                using (var stream = manager.OpenStream("config.json"))
                using (var reader = new System.IO.StreamReader(stream))
                {
                    var config = new EventStreamingConfigParser().Parse(reader.ReadToEnd());

                    _eventStreaming.Configure(config);
                }

                manager.UnLoad();

                _eventStreaming.SetEventSender(new EventSender(_httpClientFactory, _dynamicConfig.Get<string>("event_streaming:service_url")));
                _eventStreaming.DispatchPeriod = TimeSpan.FromSeconds(10);
                _eventStreaming.DispatchSize = 10;
            }
        }

        string TierId
        {
            get
            {
                // Any exception, such as LoyaltyService not yet being set, is swallowed and yields
                // an empty string; the status is cast to int, so an underlying value of 3 is sent
                // as "3".
                try
                {
                    return ((int)LoyaltyService.SocialStatus).ToString();
                }
                catch (Exception)
                {
                }

                return string.Empty;
            }
        }

        string UserStatus
        {
            get
            {
                try
                {
                    return LoyaltyService.SocialStatus.ToStatusName();
                }
                catch (Exception)
                {
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the same ToStatusName text as UserStatus; the two fields differ only by key.
        /// </summary>
        string UserTier
        {
            get
            {
                try
                {
                    return LoyaltyService.SocialStatus.ToStatusName();
                }
                catch (Exception)
                {
                }

                return string.Empty;
            }
        }

        string IsSoundEnabled
        {
            get
            {
                // A missing GamerSettings, or any failure while reading the setting's Value, lands
                // in the catch and gives an empty string.
                try
                {
                    return GamerSettings.SoundsEnabled.Value.ToString();
                }
                catch (Exception)
                {
                }

                return string.Empty;
            }
        }

        string SnTypeId(GameSession gameSession)
        {
            if (gameSession.LoginMode == Communicator.Core.LoginMode.Fb)
            {
                return FacebookSnTypeId;
            }
            return StandaloneSnTypeId;
        }

        void InitVariables()
        {
            string facility;

            // Facility is set only when configured; without the key no call is made and no
            // fallback applies.
            if (_dynamicConfig.TryGet("event_streaming:facility", out facility))
            {
                _eventStreaming.SetVariable(EventFields.Facility, facility);
            }

            _eventStreaming.SetVariable(EventFields.Environment, "PROD");

			int gameId;

			// A configured game_id goes into the environment_id field, e.g. a value of 42 sends
			// "42" and a missing key sends "18".
			if(_dynamicConfig.TryGet("event_streaming:game_id", out gameId))
			{
				_eventStreaming.SetVariable(EventFields.EnvironmentId, gameId.ToString());
			}
			else
			{
				_eventStreaming.SetVariable(EventFields.EnvironmentId, DefaultEnvironmentId.ToString());
			}

			int gameTypeId;
			if (_dynamicConfig.TryGet("event_streaming:game_type_id", out gameTypeId))
			{
				_eventStreaming.SetVariable(EventFields.GameTypeId, gameTypeId.ToString());
			}
			else
			{
				_eventStreaming.SetVariable(EventFields.GameTypeId, DefaultGameTypeId.ToString());
			}

            _eventStreaming.SetVariable(EventFields.ClientUid, _deviceInfo.DeviceUniqueIdentifier);
            _eventStreaming.SetVariable(EventFields.PlatformId, _deviceInfo.PlatformType.ToString());
            // Each invocation reads the clock again; EventTs formats the UTC time with the current
            // culture, and ClientTimestamp goes through ToUnixTime.
            _eventStreaming.SetVariable(EventFields.EventTs, () => DateTime.Now.ToUniversalTime().ToString());
            _eventStreaming.SetVariable(EventFields.ClientTimestamp, () => DateTime.Now.ToUnixTime().ToString());
            _eventStreaming.SetVariable(EventFields.ClientRuntimeGuid, RuntimeGuid);
            _eventStreaming.SetVariable(EventFields.Version, _deviceInfo.ApplicationVersion);
            // The OS name and version are joined by one space into the os field; the separate
            // os_version key is not set here.
            _eventStreaming.SetVariable(EventFields.Os, () => _deviceInfo.OsName + " " + _deviceInfo.OsVersion);
            _eventStreaming.SetVariable(EventFields.Device, _deviceInfo.DeviceName);
            _eventStreaming.SetVariable(EventFields.CreateTranFunnelId, TranFunnelId.Create);
            _eventStreaming.SetVariable(EventFields.TranFunnelId, TranFunnelId.Get);

            // Reach calls ConnectionInfo.ToString directly, while the other lambdas go through the
            // try/catch getters above.
            _eventStreaming.SetVariable(EventFields.Reach, () => _networkConnectionManager.ConnectionInfo.ToString());
            _eventStreaming.SetVariable(EventFields.TierId, () => TierId);
            _eventStreaming.SetVariable(EventFields.UserStatus, () => UserStatus);
            _eventStreaming.SetVariable(EventFields.UserTier, () => UserTier);
            _eventStreaming.SetVariable(EventFields.Sound, () => IsSoundEnabled);
        }

        public void InitGameSession(GameSession gameSession)
        {
            long seed;
            // A user id that is null or not a valid long leaves seed at 0, e.g. "12345" seeds
            // 12345 and "abc" seeds 0.
            long.TryParse(gameSession.Session.UserId, out seed);
            _eventStreaming.Seed = seed;


            _eventStreaming.SetVariable(EventFields.LoginMode, gameSession.LoginMode.ToString());
            // The lambda captures gameSession, so later reads follow its LoginMode, whereas
            // login_mode above is fixed as text now.
            _eventStreaming.SetVariable(EventFields.SnTypeId, () => SnTypeId(gameSession));
            _eventStreaming.SetVariable(EventFields.SessionId, gameSession.Session.SessionId);
            _eventStreaming.SetVariable(EventFields.UserId, gameSession.Session.UserId);
            _eventStreaming.SetVariable(EventFields.UserSnId, gameSession.Session.UserSnId);
            _eventStreaming.SetVariable(EventFields.ClientType, ((int)gameSession.Session.ClientType).ToString());

            // While UserInfo is null these report "-1"; once the captured session has UserInfo,
            // its current level, balance and experience are read.
            _eventStreaming.SetVariable(EventFields.UserLevel, () => (gameSession.UserInfo != null) ? gameSession.UserInfo.level.ToString() : "-1");
            _eventStreaming.SetVariable(EventFields.UserBalance, () => (gameSession.UserInfo != null) ? gameSession.UserInfo.balance.ToString() : "-1");
            _eventStreaming.SetVariable(EventFields.UserXp, () => (gameSession.UserInfo != null) ? gameSession.UserInfo.experience.ToString() : "-1");
        }
    }
}
