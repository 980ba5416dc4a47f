/*
 * Provides a looping custom lobby background sound that is streamed from a URL read from dynamic
 * config. LoadSound must run first: it streams the URL through a WebStreamContentManager and keeps
 * the StreamingSceneObject only when loading succeeds. AddToContainer then moves that object into
 * a container supplied by a callback. It refuses unless the feature flag is on, the URL exists and
 * is non-empty, and loading succeeded. Dispose releases both the sound object and the stream
 * manager.
 */
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Core.Content;
using DynamicConfig;
using Evtero;
using SF.Common.Network;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.LobbyScreen
{
	public class LobbyCustomBgSound : ICustomSoundModel<LobbySound>
	{
		private readonly string _url;
		/// <summary>
		/// This records only whether the config key was found; IsOn also requires the value to be
		/// non-empty.
		/// </summary>
		private readonly bool _urlReady;

		private readonly Game _game;
		private readonly GameSession _gameSession;
		private readonly WebImageLoader _webImageLoader;
		private WebStreamContentManager _streamManager;

		private Evtero.Scene.V2.StreamingSceneObject _customSound;

		private bool IsOn
		{
			get { return _gameSession.IsFeatureEnabled(GameFeature.LobbyBgSoundCustomization) && _urlReady && !string.IsNullOrEmpty(_url); }
		}

		private bool IsLoaded { get; set; }

		private bool Ready
		{
			get { return IsOn && IsLoaded; }
		}

		public LobbyCustomBgSound(Game game, IDynamicConfig dynamicConfig, GameSession gameSession, WebImageLoader webImageLoader)
		{
			_game = game;
			_gameSession = gameSession;
			_webImageLoader = webImageLoader;
			_urlReady = dynamicConfig.TryGet("lobby:custom_bg_sound_url", out _url);
		}

		public async Task LoadSound(CancellationToken token)
		{
		    _streamManager = new WebStreamContentManager(_webImageLoader, token);
			var customSound = new Evtero.Scene.V2.StreamingSceneObject(_game, _streamManager, Evtero.Scene.ComponentLifeMode.Auto){Id = "BgSound", SoundName = _url, Loop = true};
			var isLoaded = await _streamManager.LoadStream(customSound.SoundName);
			// When loading fails, the new object is disposed and any previously loaded sound
			// reference is dropped, so Ready becomes false.
			if (!isLoaded)
			{
				customSound.Dispose();
				_customSound = null;
				IsLoaded = false;
				return;
			}

			_customSound = customSound;
			IsLoaded = true;
		}

		public bool AddToContainer(System.Func<Evtero.Scene.V2.SceneObject> getContainerFunc, CancellationToken token,
			bool autoPlay = false)
		{
			if (!Ready || _customSound == null || token.IsCancellationRequested)
			{
				return false;
			}

			// A null callback and a null container both make the method return false without
			// touching the sound.
			var container = getContainerFunc?.Invoke();
			if (container == null)
			{
				return false;
			}

			// The re-parenting is marshalled to the game thread and may run later. So when
			// autoPlay is set, Play can be called before the object has joined the container.
			container.Game.Platform.GameThreadEnvironment.MarshalAsync(() => container.AddChild(_customSound.ExtractedFromParent()));
			if (autoPlay)
			{
				_customSound.Play();
			}
			return true;
		}

		public void Dispose()
		{
			_customSound?.Dispose();
		    _streamManager?.Dispose();
		}
	}
}
