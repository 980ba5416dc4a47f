using System;
using System.Collections.Generic;
using Evtero.Content;

namespace SF.Common.Resources
{
    /// <summary>
    /// Owns a built hierarchy: disposing it disposes every folder's content manager, then runs the
    /// given action (e.g. closing the zip the hierarchy was read from).
    /// </summary>
    public class ResourceHierarchyHolder : IDisposable
    {
        private readonly Action _onDispose;
        private bool _disposed;

        public ResourceHierarchyHolder(Dictionary<string, IHierarchicContentManager> map, IHierarchicContentManager root, Action onDispose)
        {
            Map = map;
            Root = root;
            _onDispose = onDispose;
        }

        public Dictionary<string, IHierarchicContentManager> Map { get; }

        public IHierarchicContentManager Root { get; }

        public IHierarchicContentManager this[string folder] => Map[folder];

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            foreach (var manager in Map.Values)
            {
                manager.Dispose();
            }
            _onDispose?.Invoke();
        }
    }
}
