/*
 * Uses the platform bitmap decoder for JPEG, PNG and GIF data. Other formats, or a platform decode
 * that returns null, fall back to the base provider.
 */
using System.IO;
using Evtero.Images;
using Evtero.Media;

namespace Evtero.Platform.Android
{
	class AndroidImageProvider : DefaultImageProvider
	{
		public AndroidImageProvider(ImageConversionTable table) : base(table){}

		public override Image Decode(Stream stream, ImageOption option)
		{
			stream.Seek(0, SeekOrigin.Begin);
			if (Image.JpegCompatible(stream) || Image.PngCompatible(stream) || Image.GifCompatible(stream))
			{
				// Rewinding again hands the decoder the stream from its start, however far the
				// format checks read.
				stream.Seek(0, SeekOrigin.Begin);
				var i = AndroidImage.CreateImage(stream, option);
				if (i != null)
				{
					return i;
				}
			}
			return base.Decode(stream, option);
		}
	}
}
