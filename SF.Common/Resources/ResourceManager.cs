using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evtero;
using Evtero.Content;
using Evtero.Resource.Package;
using Evtero.Storage;
using Evtero.Zip;
using XLog;

namespace SF.Common.Resources
{
    /// <summary>
    /// Opens the game's package zip from the asset storage and answers content managers by folder.
    /// External packages are added under their id, a binary one through a package content manager.
    /// </summary>
    public abstract class ResourceManager : IResourceManager
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("ResourceManager");

        private const string ResolutionFile = "scene.resolution";

        private readonly Game _game;
        private readonly object _lock = new object();
        private readonly Dictionary<string, IHierarchicContentManager> _external = new Dictionary<string, IHierarchicContentManager>(StringComparer.OrdinalIgnoreCase);
        private ResourceHierarchyHolder _holder;
        private int _coordinateSystemHeight;

        protected ResourceManager(Game game)
        {
            _game = game;
        }

        protected abstract string PackageName { get; }

        public bool DownloadFromServer { get; set; }

        public Version RemoteAssetsVersion { get; set; }

        public int CoordinateSystemHeight
        {
            get
            {
                if (_coordinateSystemHeight == 0)
                {
                    using (var reader = new StreamReader(Holder.Root.OpenStream(ResolutionFile)))
                    {
                        _coordinateSystemHeight = int.Parse(reader.ReadLine().Trim());
                    }
                }
                return _coordinateSystemHeight;
            }
        }

        private ResourceHierarchyHolder Holder
        {
            get
            {
                lock (_lock)
                {
                    if (_holder == null)
                    {
                        var stream = _game.Platform.FileSystem.AssetStorage.OpenStream(PackageName);
                        if (stream == null)
                        {
                            throw new ResourceException("Couldn't open package " + PackageName);
                        }
                        var storage = new ZipStorage(new ZipArchive(stream, false), string.Empty);
                        var builder = new ResourceHierarchyBuilder(_game);
                        builder.Build(storage);
                        Log.Info("Package '{0}' opened with {1} folders", PackageName, builder.Map.Count);
                        _holder = new ResourceHierarchyHolder(builder.Map, builder.ContentMgr, storage.Dispose);
                    }
                    return _holder;
                }
            }
        }

        public IHierarchicContentManager GetContentManager(string path)
        {
            var key = Normalize(path);
            lock (_lock)
            {
                IHierarchicContentManager manager;
                if (_external.TryGetValue(key, out manager) || Holder.Map.TryGetValue(key, out manager))
                {
                    return manager;
                }
            }
            throw new ResourceException($"No resources at '{path}'");
        }

        public bool ContentManagerExists(string path)
        {
            var key = Normalize(path);
            lock (_lock)
            {
                return _external.ContainsKey(key) || Holder.Map.ContainsKey(key);
            }
        }

        public void AddExternalResourcesAs(IFileStorage storage, string id, bool isBinary)
        {
            AbstractContentManager content;
            if (isBinary)
            {
                var file = storage.GetEntries().First(e => e.Type == StorageEntry.EntryType.File);
                var name = file.Path.Substring(storage.RootDirectory?.Length ?? 0);
                content = new PackageContentManager(_game, new BinaryPackage(storage.OpenStream(name)));
            }
            else
            {
                content = new ContentManager(_game, storage.CreateSubStorage(string.Empty));
            }
            lock (_lock)
            {
                RemoveExternalResource(id);
                _external[Normalize(id)] = new HierarchicContentManager(Holder.Root, content);
            }
        }

        public void RemoveExternalResource(string id)
        {
            lock (_lock)
            {
                IHierarchicContentManager manager;
                if (_external.TryGetValue(Normalize(id), out manager))
                {
                    _external.Remove(Normalize(id));
                    manager.Dispose();
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                foreach (var manager in _external.Values)
                {
                    manager.Dispose();
                }
                _external.Clear();
                _holder?.Dispose();
                _holder = null;
            }
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }
    }
}
