using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Media;
using Evtero.Scene.V2;
using SF.Common.Network;

namespace SF.Common.UI.Controls
{
    /// <summary>
    /// A sprite whose picture is downloaded from Url (or read from Stream). Setting a new address
    /// drops a download still running; Loaded tells whether the picture could be shown.
    /// </summary>
    public class WebImageSceneObject : SpriteReferenceSceneObject
    {
        private static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("WebImageSceneObject");

        private readonly WebImageLoader _webImageLoader;
        private readonly bool _useCache;
        private CancellationTokenSource _loading;
        private string _url;
        private Stream _stream;

        public event Action<bool> Loaded = loaded => { };

        public WebImageSceneObject(Game game, WebImageLoader webImageLoader, bool useCache = false) : base(game)
        {
            _webImageLoader = webImageLoader;
            _useCache = useCache;
        }

        public string Url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _ = LoadImageAsync(value);
                }
            }
        }

        public Stream Stream
        {
            get { return _stream; }
            set
            {
                _stream = value;
                Show(value);
            }
        }

        public async Task<bool> LoadImageAsync(string url)
        {
            _loading?.Cancel();
            var loading = _loading = new CancellationTokenSource();
            _url = url;
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            Stream stream;
            try
            {
                stream = await _webImageLoader.Load(url, loading.Token, _useCache);
            }
            catch (Exception ex)
            {
                Log.Warn("Unable to load '{0}': {1}", url, ex.Message);
                await SwitchContext.To(Game);
                Loaded(false);
                return false;
            }
            await SwitchContext.To(Game);
            if (loading.IsCancellationRequested || IsDisposed)
            {
                return false;
            }
            _stream = stream;
            return Show(stream);
        }

        private bool Show(Stream stream)
        {
            SpriteFrameSheet sheet = null;
            if (stream != null)
            {
                try
                {
                    sheet = SpriteFrameSheetReader.ReadTexture(stream, Game.MediaProviders.GetProvider<IImageProvider>(), Game.Platform);
                }
                catch (Exception ex)
                {
                    Log.Warn("Unable to decode '{0}': {1}", _url, ex.Message);
                }
            }
            if (sheet != null)
            {
                SpriteFrameSheetReference = sheet;
            }
            Loaded(sheet != null);
            return sheet != null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _loading?.Cancel();
            }
            base.Dispose(disposing);
        }
    }
}
