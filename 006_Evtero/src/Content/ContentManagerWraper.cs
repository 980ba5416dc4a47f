/*
 * Wraps another content manager so that names are first tried relative to a base path and then, if
 * that gives null, as given. Path helpers, unloading and disposal go straight through to the
 * wrapped manager, which is disposed when this wrapper is.
 */
using System;
using System.IO;
using Evtero.Utils;

namespace Evtero.Content
{
    public class ContentManagerWraper : IContentManager, IDisposable
    {
        private readonly IContentManager _contentManager;
        private readonly string _basePath;

        public ContentManagerWraper(IContentManager manager, string basePath)
        {
            _contentManager = manager;
            _basePath = basePath;
        }

        #region Implementation of IContentManager

        public void Dispose()
        {
            _contentManager.Dispose();
        }

        public object Tag { get; set; }

        public string GetDirectoryName(string path)
        {
            return _contentManager.GetDirectoryName(path);
        }

        public string GetFileName(string path)
        {
            return _contentManager.GetFileName(path);
        }

        public string CombinePath(string path1, string path2)
        {
            return _contentManager.CombinePath(path1, path2);
        }

        public Stream OpenStream(string name)
        {
            string path = _contentManager.CombinePath(_basePath, name);
            // Example: with base "scenes" and name "a.png", it first opens the wrapped manager's
            // CombinePath("scenes", "a.png"), then "a.png" only if that returned null.
            return _contentManager.OpenStream(path) ?? _contentManager.OpenStream(name);
        }

        public T Load<T>(string name) where T : class
        {
            return Load<T>(new ResourceInfo(typeof (T), name));
        }

        public object Load(Type type, string name)
        {
            return Load(new ResourceInfo(type, name));
        }

        public T Load<T>(ResourceInfo resourceInfo) where T : class
        {
            return Load(resourceInfo) as T;
        }

        public object Load(ResourceInfo resourceInfo)
        {
            // Unlike OpenStream, this joins the paths with System.IO.Path.Combine rather than the
            // wrapped manager's CombinePath, then retries with the unchanged info on null.
            ResourceInfo info = resourceInfo.NewInstance(Path.Combine(_basePath, resourceInfo.Name));
            return _contentManager.Load(info) ?? _contentManager.Load(resourceInfo);
        }

        public void UnLoad()
        {
            _contentManager.UnLoad();
        }

        #endregion
    }
}
