using System.IO;
using System.Runtime.InteropServices;
using Evtero.Graphics;
using Evtero.Images;
using Evtero.Media;

namespace Evtero.Platform.Null
{
	/// <summary>
	/// Decodes what the engine decodes itself. A PNG, which a device's own decoder reads, becomes a
	/// blank picture of its size: the null device shows nothing, so only the size is read.
	/// </summary>
	public class NullImageProvider : DefaultImageProvider
	{
		public NullImageProvider () : base (null)
		{
		}

		public override Image Decode (Stream stream, ImageOption option)
		{
			if (!Image.PngCompatible (stream))
				return base.Decode (stream, option);

			// The IHDR chunk comes first: its length and type, then the big-endian width and height.
			var header = new byte [16];
			stream.ReadExactly (header, 0, header.Length);
			var image = new BitmapImage (SurfaceFormat.Rgba8888, ReadInt32 (header, 8), ReadInt32 (header, 12), false);
			Marshal.Copy (new byte [image.MipmapArray.Descriptions [0].Pitch * image.GetHeight ()], 0, image.GetData (), image.MipmapArray.Descriptions [0].Pitch * image.GetHeight ());
			return image;
		}

		private static int ReadInt32 (byte[] bytes, int offset)
		{
			return bytes [offset] << 24 | bytes [offset + 1] << 16 | bytes [offset + 2] << 8 | bytes [offset + 3];
		}
	}
}
