/*
 * Serves machine resources from a root content manager plus sub-managers keyed by path prefix, and
 * keeps loaded objects in a cache keyed by type and path. OpenStream sends each path to the
 * deepest sub-manager whose key prefixes it, or to the root manager. Unload deinitializes cached
 * game components and marks the manager unloaded. Initialize reinitializes them only after such an
 * Unload. Dispose releases every cached object and the root manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtero.Content;
using Evtero.Components;
using SF.Common.Logging;
using SF.Common.Resources;
using XLog;

namespace BRITEVEX.Machines.Resources
{
	public partial class MachineResourceManager : IResourceManager
	{
		private static readonly Logger Log = LogManager.Default.GetLogger("MachineResourceManager");

		private readonly IContentManager _rootContentManager;
		private readonly Dictionary<string, IHierarchicContentManager> _contentManagers;

		/// <summary>
		/// Objects are cached per type and path, so one path stored under two types gives two
		/// separate entries.
		/// </summary>
		private readonly Dictionary<ResourceKey, object> _loadedObjects = new Dictionary<ResourceKey, object>();
        /// <summary>
        /// Set by Unload and cleared by Initialize; while true, Initialize does work and
        /// Unload&lt;T&gt; without dispose returns at once.
        /// </summary>
        private bool _isUnloaded;

		public MachineResourceManager(IContentManager rootContentManager, Dictionary<string, IHierarchicContentManager> contentManagers)
		{
			_rootContentManager = rootContentManager;
			_contentManagers = contentManagers;
		    _isUnloaded = false;
		}

        public int GameId { get; set; }
		
        public bool TryBuild<T>(string path) { return TryBuild(typeof(T), path); }

        public void Build<T>(string path)
        {
            // Turns a false result from TryBuild into a ResourceException naming the path and
            // GameId.
            var rsrc = TryBuild(typeof (T), path);
            if (!rsrc)
                throw new ResourceException(string.Format("Machine resource '{0}' wasn't loaded. Game: {1}", path, GameId));
        }
        
        public T Get<T>(string path) where T : class { return Get(typeof(T), path) as T; }

		private object Get(Type type, string path)
		{
			object value;
			// A missing key and a stored null both give null; Get<T> also gives null when the
			// stored object is not a T.
			return _loadedObjects.TryGetValue(new ResourceKey(type, path), out value) && value != null ? value : null;
		}

        /// <summary>
        /// The deepest matching sub-manager opens the stream; when no key prefixes the path, the
        /// root manager opens it.
        /// </summary>
        public Stream OpenStream(string path) { return (GetContentManagersByPath(path).FirstOrDefault() ?? _rootContentManager).OpenStream(path); }

		public void Initialize()
		{
            if (!_isUnloaded)
                return;
            _isUnloaded = false;
            // Components disposed since the last Unload are skipped, because initializing them
            // again is not valid.
            foreach (var gameComponent in _loadedObjects.Values.OfType<GameComponent>()) {
                if (gameComponent.IsDisposed)
                    continue;
                gameComponent.Initialize();
            }
		}

		/// <summary>
		/// The lookup uses typeof(T), so T must be the exact type the object was cached under.
		/// Without dispose, a component is only deinitialized and stays cached.
		/// </summary>
		public void Unload<T>(string path, bool dispose = false) where T : class
        {
            if (_isUnloaded && !dispose)
                return;
			var loadedObj = Get<T>(path);
			if (loadedObj == null)
                return;
            var gameComponent = loadedObj as GameComponent;
            if (gameComponent != null)
                gameComponent.Deinitialize();
            if (!dispose)
                return;
            var disposable = loadedObj as IDisposable;
            if (disposable != null)
                disposable.Dispose();
            _loadedObjects.Remove(new ResourceKey(typeof(T), path));
        }

        /// <summary>
        /// Every cached GameComponent is deinitialized. With dispose, components are also disposed
        /// and removed, while other cached objects stay. The root content manager is unloaded last.
        /// </summary>
        public void Unload(bool dispose = false) {
            _isUnloaded = true;
            var unusedObject = new List<ResourceKey>();
            foreach (var kv in _loadedObjects) {
                var component = kv.Value as GameComponent;
                if (component != null) {
                    component.Deinitialize();
                    if (dispose) {
                        component.Dispose();
                        unusedObject.Add(kv.Key);
                    }
                }
            }

            // Keys are removed after the loop, because removing them while enumerating the
            // dictionary would throw.
            foreach (var key in unusedObject)
                _loadedObjects.Remove(key);

            _rootContentManager.UnLoad();
        }

		/// <summary>
		/// The root manager must implement IDisposable, or the cast throws InvalidCastException.
		/// </summary>
		public void Dispose()
		{
			foreach (var disposable in _loadedObjects.Values.OfType<IDisposable>())
				disposable.Dispose();
			_loadedObjects.Clear();
			((IDisposable)_rootContentManager).Dispose();
		}

		/// <summary>
		/// A key matches only when a slash follows it, and keys with more slashes come first. With
		/// keys "reels" and "reels/hd", the path "reels/hd/a.png" picks "reels/hd", while "reels"
		/// alone matches nothing.
		/// </summary>
		private IEnumerable<IContentManager> GetContentManagersByPath(string path) {
			return from contentManager in _contentManagers where path.StartsWith(contentManager.Key + "/")
				   orderby contentManager.Key.ToCharArray().Where(x => x == '/').Count() descending
				   select contentManager.Value;
		}

		/// <summary>
		/// Relies on default struct equality, so two keys are equal when both Type and Path match.
		/// </summary>
		private struct ResourceKey
		{
			public Type Type { get; private set; }
			public string Path { get; private set; }

			public ResourceKey(Type type, string path) : this()
			{
				Type = type;
				Path = path;
			}
		}
	}
}
