/*
 * Registry of media providers keyed by interface type. For each of the five built-in provider
 * interfaces, the constructor asks the platform first and falls back to a default implementation
 * when the platform returns null. The results are exposed through a type-to-factory dictionary
 * that GetproviderByType looks up. Further providers can be added by type, but an existing type is
 * never replaced.
 */
namespace Evtero.Media
{
    using System;
    using System.Collections.Generic;

    using Evtero.Platform;

    public class DefaultMediaProviders : MediaProviders
    {
        private readonly IPlatform _platform;

        /// <summary>
        /// Maps a provider interface type to a function returning its instance; the built-in
        /// entries read the fields, and added entries return the captured object.
        /// </summary>
        private readonly Dictionary<Type, Func<object>> _providersFuncs;

        private readonly IImageProvider _imageProvider;
        private readonly IAudioDecoderProvider _audioDecoderProvider;
        private readonly IVideoDecoderProvider _videoDecoderProvider;
        private readonly IFontProvider _fontProvider;
        private readonly IResourceProvider _resourceProvider;

        public DefaultMediaProviders(IPlatform platform)
        {
            this._platform = platform;

            this._imageProvider = this.GetPlatformProvider<IImageProvider>();
            if (this._imageProvider == null)
            {
                this._imageProvider = new DefaultImageProvider(null);
            }

            this._audioDecoderProvider = this.GetPlatformProvider<IAudioDecoderProvider>();
            if (this._audioDecoderProvider == null)
            {
                // 2 * 1024 = 2048 is the Ogg IO size given to the default audio provider; the 5 *
                // 1024 = 5120 below is the Bink buffer size for video.
                this._audioDecoderProvider = new DefaultAudioDecoderProvider(2 * 1024);
            }

            this._videoDecoderProvider = this.GetPlatformProvider<IVideoDecoderProvider>();
            if (this._videoDecoderProvider == null)
            {
                this._videoDecoderProvider = new DefaultVideoDecoderProvider(5 * 1024);
            }

            this._fontProvider = this.GetPlatformProvider<IFontProvider>();
            if (this._fontProvider == null)
            {
                this._fontProvider = new DefaultFontProvider();
            }

            this._resourceProvider = this.GetPlatformProvider<IResourceProvider>();
            if (this._resourceProvider == null)
            {
                this._resourceProvider = new DefaultResourceProvider();
            }

            this._providersFuncs = new Dictionary<Type, Func<object>>
                {
                    { typeof(IImageProvider), () => this._imageProvider },
                    { typeof(IAudioDecoderProvider), () => this._audioDecoderProvider },
                    { typeof(IVideoDecoderProvider), () => this._videoDecoderProvider },
                    { typeof(IFontProvider), () => this._fontProvider },
                    { typeof(IResourceProvider), () => this._resourceProvider }
                };
        }

        private T GetPlatformProvider<T>()
        {
            // The platform's result is cast to T: null stays null, but an object of another type
            // throws InvalidCastException.
            return (T)this._platform.GetMediaProvider(typeof(T));
        }

        protected override object GetproviderByType(Type type)
        {
            Func<object> func;
            this._providersFuncs.TryGetValue(type, out func);
            // Unregistered types leave func null after TryGetValue, so the lookup returns null
            // instead of throwing.
            if (func == null)
            {
                return null;
            }

            return func();
        }

        public override void AddProvider(Type type, object provider)
        {
            // First registration wins: a type that is already registered, including the five
            // built-ins, is silently ignored.
            if (!this._providersFuncs.ContainsKey(type))
            {
                this._providersFuncs.Add(type, () => provider);
            }
        }
    }
}
