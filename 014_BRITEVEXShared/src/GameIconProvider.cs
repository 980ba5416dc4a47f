/*
 * Supplies game icons as SpriteFrameSheet objects, trying three sources in order: the bundled
 * "MachineIcons" content, then textures downloaded earlier and kept in memory, then the web. A
 * bundled icon counts only when its version in "icon.versions" equals the game's requested icon
 * version. The exception is a game marked non-strict after a failed download, which then takes any
 * bundled icon. Downloaded icons are stored by game id in a dictionary, and their versions are
 * stored in key-value storage. When the graphics device becomes ready again, each stored texture
 * is asked to restore itself, and any that can't are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Utils;
using SF.Common.Logging;
using SF.Common.Network;
using SF.Common.Resources;
using BRITEVEX.Shared.Common.Model;
using Core.Settings;
using Core.Utils;
using SF.Common.Utils;
using BRITEVEX.Shared.Machines.Logic;

namespace BRITEVEX.Shared
{
	public class GameIconProvider
	{
		static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("GameIconProvider");

		readonly Game _game;
		readonly Evtero.Content.IHierarchicContentManager _contentManager;
		readonly WebImageLoader _webImageLoader;
		readonly IKeyValueStorage _keyStorage;
		/// <summary>
		/// Bundled icon versions by game id, read once from "icon.versions" at construction.
		/// </summary>
		readonly ConcurrentDictionary<int, Version> _storedGameIconVersions;
		/// <summary>
		/// Downloaded icons by game id. An entry is only served while key storage still records the
		/// game's current icon version.
		/// </summary>
		readonly Dictionary<int, StoredImage> _list = new Dictionary<int, StoredImage>();

		/// <summary>
		/// Games whose bundled icon is accepted whatever its version. This set is held only in
		/// memory.
		/// </summary>
		HashSet<int> _nonStrictGames = new HashSet<int>();

		public GameIconProvider(Game game, IResourceManager resourceManager, WebImageLoader webImageLoader, IKeyValueStorage keyStorage)
		{
			_webImageLoader = webImageLoader;
			_contentManager = resourceManager.GetContentManager("MachineIcons");
			_keyStorage = keyStorage;
			// Runs after _contentManager is assigned, because it reads through it.
			_storedGameIconVersions = LoadIconVersionData();

			_game = game;
			// The handler is given a callback that detaches it from DeviceReady.
			game.Platform.GraphicsDevice.DeviceReady += 
				WeakEventHandler.Make<IGraphicsDevice, GameIconProvider>(game.Platform.GraphicsDevice, this, c => c.OnGraphicsDeviceReady(), (s, e) => s.DeviceReady -= e);
		}
			
		void OnGraphicsDeviceReady()
		{
			// Iterates over a copy, since removing from a Dictionary while enumerating it throws.
			foreach (var kvp in new List<KeyValuePair<int, StoredImage>>(_list))
			{
				if (!kvp.Value.TryRestore())
				{
					_list.Remove(kvp.Key);
				}
			}
		}

		ConcurrentDictionary<int, Version> LoadIconVersionData()
		{
			ConcurrentDictionary<int, Version> iconVersions = new ConcurrentDictionary<int, Version>();
			using (StreamReader versionReader = new StreamReader(_contentManager.OpenStream("icon.versions")))
			{
				while (!versionReader.EndOfStream)
				{
					// Each line has the form "id=version". For example, "123=1.2.0" adds key 123
					// with Version 1.2.0. A malformed line throws from Parse, and a repeated id
					// keeps its first value because TryAdd does not overwrite.
					string[] iconVersion = versionReader.ReadLine().Split('=');
					iconVersions.TryAdd(int.Parse(iconVersion[0]), Version.Parse(iconVersion[1]));
				}
			}
			return iconVersions;
		}
		public bool CanGetIconLocally(GameModel game)
		{
			Version localVersion;

			if (_storedGameIconVersions.TryGetValue(game.GameId, out localVersion))
			{
				// Non-strict games skip the version check, but they still need an entry in the
				// bundled version table.
				if (VersionComparer.Compare(game.GameIconVer, localVersion) == 0 || _nonStrictGames.Contains(game.GameId))
				{
					return true;
				}
			}
			Log.Warn("Icon for game {0} [{3}] can't be loaded locally. Desired ver: {1}. Local ver {2}", game.GameId, game.GameIconVer, localVersion, game.Name);
			return false;
		}

		public bool TryGetFromLocal(GameModel game, out SpriteFrameSheet icon, bool isVersionStrict = true)
		{
			// With isVersionStrict false, the version table is skipped and only the .spr file's
			// presence matters.
			if (!isVersionStrict || CanGetIconLocally(game))
			{
				icon = _contentManager.Load<SpriteFrameSheet>(string.Format("{0}.spr", game.GameId));
				if (icon != null)
				{
					return true;
				}
			}
			icon = null;
			return false;
		}

		public bool TryGetFromCache(GameModel game, out SpriteFrameSheet icon)
		{
			icon = null;

			// Both conditions are needed: the stored version must match, and an in-memory texture
			// must exist for the id.
			if (IsCachedVersion(game))
			{
				StoredImage textureContainer;
				if (_list.TryGetValue(game.GameId, out textureContainer))
				{
					icon = SpriteFrameSheet.Create(textureContainer.Texture);
				}
			}
			return icon != null;
		}

		public async Task<SpriteFrameSheet> Get(GameModel game, CancellationToken token = default(CancellationToken))
		{
			SpriteFrameSheet icon;

			if (TryGetFromLocal(game, out icon) || TryGetFromCache(game, out icon))
			{
				return icon;
			}

			// The final argument is passed as false to WebImageLoader.Load.
			Stream stream = await _webImageLoader.Load(game.GameIconUrl, token, false);
			if (stream != null)
			{
				icon = await CreateFrame(stream);
				if (icon != null)
				{
					SetCachedVersion(game);
					_list[game.GameId] = new StoredImage(_game, icon.Texture, game.GameId, stream);

				}
				else
				{
					// On a failed decode or a failed download, the game becomes non-strict. Any
					// bundled icon is then returned, and later calls accept it as well; otherwise
					// the result is null.
					MarkGameAsNonStrict(game);
					TryGetFromLocal(game, out icon, false);
					Log.Warn("Couldn't load icon {0} from web. Taking old local verision", game.GameIconUrl);
				}
			}
			else
			{
				MarkGameAsNonStrict(game);
				TryGetFromLocal(game, out icon, false);
				Log.Warn("Couldn't load icon {0} from web. Taking old local verision", game.GameIconUrl);
			}
			return icon;
		}

		void MarkGameAsNonStrict(GameModel game)
		{
			_nonStrictGames.Add(game.GameId);
		}
		void SetCachedVersion(GameModel game)
		{
			// Keyed by the game id as a string, holding the version text that IsCachedVersion
			// parses back.
			_keyStorage.Put(game.GameId.ToString(), game.GameIconVer.ToString());
		}
		bool IsCachedVersion(GameModel game)
		{
			var version = _keyStorage.Get<string>(game.GameId.ToString(), null);
			Version cachedVersion;
			if (version != null && Version.TryParse(version, out cachedVersion))
			{
				if (VersionComparer.Compare(game.GameIconVer, cachedVersion) == 0)
				{
					return true;
				}
			}
			return false;
		}
		async Task<SpriteFrameSheet> CreateFrame(Stream stream)
		{
			return null;
		}	
	}

	/// <summary>
	/// Holds a downloaded texture together with the stream it came from and the owning game id.
	/// </summary>
	public class StoredImage 
	{
		readonly Game _game;
		readonly int _gameId;
		readonly Stream _stream;
		public StoredImage(Game game, Texture2D texture, int gameId, Stream stream)
		{
			_game = game;
			_gameId = gameId;
			_stream = stream;
			Texture = texture;
		}

		public Texture2D Texture { get; set; }
		public int GameId { get { return _gameId; } }

		public bool TryRestore()
		{
			return false;

		}
	}
}
