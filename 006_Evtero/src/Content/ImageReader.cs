/*
 * Decodes the content stream into an Image using the image provider from the context's media
 * providers; when no image provider is registered it returns null instead of decoding.
 */
using System.IO;
using Evtero.Images;
using Evtero.Media;

namespace Evtero.Content
{
    public class ImageReader : IContentTypeReader<Image>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public Image ReadType(TypeReaderContext context, object instance)
        {
            MediaProviders providers = context.Support.MediaProviders;
            IImageProvider provider = providers.GetProvider<IImageProvider>();
            return provider == null ? null : provider.Decode(context.Stream);
        }

        #endregion
    }
}
