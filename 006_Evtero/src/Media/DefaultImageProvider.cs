/*
 * Decodes images by probing for ZPVR first and then PVR, passing the decode option and conversion
 * table to the matching loader; returns null when neither matches.
 */
namespace Evtero.Media
{
    using System.IO;

    using Evtero.Images;

    public class DefaultImageProvider : IImageProvider
    {
        /// <summary>
        /// Handed to every CreateImage call; DefaultMediaProviders constructs this class with null
        /// here.
        /// </summary>
        private readonly ImageConversionTable _table;

        public DefaultImageProvider(ImageConversionTable table)
        {
            this._table = table;
        }

        public Image Decode(Stream stream)
        {
            return this.Decode(stream, ImageOption.DefaultImageOption);
        }

        public virtual Image Decode(Stream stream, ImageOption option)
        {
            stream.Seek(0, SeekOrigin.Begin);
            if (ZpvrImage.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return ZpvrImage.CreateImage(stream, option, this._table);
            }

            stream.Seek(0, SeekOrigin.Begin);
            if (PvrImage.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return PvrImage.CreateImage(stream, option, this._table);
            }

            return null;
        }
    }
}
