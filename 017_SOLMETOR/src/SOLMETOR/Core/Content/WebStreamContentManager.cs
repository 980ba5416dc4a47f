/*
 * Serves one downloaded stream through the content manager interface. LoadStream awaits the web
 * image loader with the stop token given at construction, keeps the result and reports whether it
 * has any bytes. OpenStream then hands back that stream, so LoadStream must be awaited first. The
 * path helpers and every Load overload return null, UnLoad does nothing, and Dispose disposes the
 * held stream. The parameterless constructor leaves the loader and token unset.
 */
using Evtero.Content;
using SF.Common.Network;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evtero;

namespace SOLMETOR.Core.Content
{
    [SuppressMessage("ReSharper", "RedundantJumpStatement")]
    [SuppressMessage("ReSharper", "RedundantAssignment")]
    public class WebStreamContentManager : IContentManager
    {
        private readonly WebImageLoader _webImageLoader;
        private readonly CancellationToken _stopToken;
        private Stream _stream;

        public WebStreamContentManager()
        {
        }

        public WebStreamContentManager(WebImageLoader webImageLoader, CancellationToken stopToken)
        {
            _webImageLoader = webImageLoader;
            _stopToken = stopToken;
        }

        #region IContentManager implementation

        public void Dispose()
        {
            this._stream?.Dispose();
        }

        public string GetDirectoryName(string path)
        {
            return null;
        }

        public string GetFileName(string path)
        {
            return null;
        }

        public string CombinePath(string path1, string path2)
        {
            return null;
        }

        public Stream OpenStream(string name)
        {
            // The name is ignored and the same instance is returned on each call, so its position
            // is wherever the last reader left it.
            return this._stream;
        }

        public async Task<bool> LoadStream(string soundName)
        {
            this._stream = await this._webImageLoader.Load(soundName, this._stopToken);
            return this._stream != null && this._stream.Length > 0L;
        }

        public T Load<T>(string name) where T : class
        {
            return null;
        }

        public object Load(Type type, string name)
        {
            return null;
        }

        public T Load<T>(ResourceInfo resourceInfo) where T : class
        {
            return null;
        }

        public object Load(ResourceInfo resourceInfo)
        {
            return null;
        }

        public void UnLoad()
        {
            
        }

        public object Tag { get; set; }

        #endregion
    }
}
