using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Content;
using Evtero.Storage;

namespace SF.Common.Resources
{
    /// <summary>
    /// Gives every folder of a storage its own content manager whose parent is the folder above, so
    /// a scene finds the resources of the folders it lies in. Map keys are folder paths relative to
    /// the storage root with '/' separators; the root is "".
    /// </summary>
    public class ResourceHierarchyBuilder
    {
        private readonly Game _game;

        public ResourceHierarchyBuilder(Game game)
        {
            _game = game;
        }

        public Dictionary<string, IHierarchicContentManager> Map { get; private set; }

        public IHierarchicContentManager ContentMgr { get; private set; }

        public void Build(IFileStorage storage)
        {
            Map = new Dictionary<string, IHierarchicContentManager>(StringComparer.OrdinalIgnoreCase);
            ContentMgr = BuildNode(null, storage, string.Empty);
        }

        private IHierarchicContentManager BuildNode(IHierarchicContentManager parent, IFileStorage storage, string key)
        {
            var manager = new HierarchicContentManager(parent, new ContentManager(_game, storage));
            Map[key] = manager;
            foreach (var entry in storage.GetEntries())
            {
                if (entry.Type != StorageEntry.EntryType.Directory)
                {
                    continue;
                }
                var folder = entry.Path.Substring(storage.RootDirectory?.Length ?? 0).Trim('/', '\\');
                var childKey = key.Length == 0 ? folder : key + "/" + folder;
                BuildNode(manager, storage.CreateSubStorage(folder), childKey);
            }
            return manager;
        }
    }
}
