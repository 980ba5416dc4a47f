/*
 * Turns streams into font resources by probing their format. Bitmap fonts try the binary BmFont
 * form before the text BmFont form, and TTF resources go through FreeType; an unrecognized stream
 * yields null.
 */
namespace Evtero.Media
{
    using System.IO;

    using Evtero.BitmapFont;
    using Evtero.TtfFont;

    public class DefaultFontProvider : IFontProvider
    {
        public BitmapFontResource GetBitmapFontResource(Stream stream)
        {
            // Each probe and each load starts from position 0, because probing advances the
            // stream.
            stream.Seek(0, SeekOrigin.Begin);
            if (BmFontBinaryProvider.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return BmFontBinaryProvider.GetFontResource(stream);
            }

            stream.Seek(0, SeekOrigin.Begin);
            if (BmFontProvider.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return BmFontProvider.GetFontResource(stream);
            }

            return null;
        }

        public TtfResource GetTtfResource(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            if (FreeTypeResource.IsCompatible(stream))
            {
                stream.Seek(0, SeekOrigin.Begin);
                return FreeTypeResource.FromStream(stream);
            }

            return null;
        }
    }
}
