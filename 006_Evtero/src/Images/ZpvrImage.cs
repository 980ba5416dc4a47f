/*
 * Recognizes streams starting with the four bytes ZPVR, inflates everything after them as zlib
 * data and hands the result to the PVR reader.
 */
using System.Text;
using System.IO;

using Evtero.Zlib;

namespace Evtero.Images
{
	public static class ZpvrImage
	{
		private static readonly byte[] Signature = Encoding.UTF8.GetBytes("ZPVR");

		public static bool IsCompatible(Stream st)
		{
			bool result = true;
			byte[] signature = new byte[4];
			st.Read(signature, 0, 4);
			for (int i = 0; i < 4; i++)
			{
				if (Signature[i] != signature[i])
				{
					result = false;
					break;
				}
			}
			return result;
		}

		public static Image CreateImage(Stream st, ImageOption option, ImageConversionTable table)
		{
			// Seeks to absolute offset 4, so the stream must be seekable, and the position left by
			// IsCompatible does not matter.
			st.Seek(4, SeekOrigin.Begin);
			Image result;
			using (InflateStream inflater = new InflateStream(st, WindowBits.ZLib))
			{
				result = PvrImage.CreateImage(inflater, option, table);
			}
			return result;
		}
	}
}
