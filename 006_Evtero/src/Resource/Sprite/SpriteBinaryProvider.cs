/*
 * Reads sprite frames from a binary stream laid out as an identifier block, a length-prefixed
 * UTF-8 texture name, a frame count, and one size-prefixed record per frame. Each record holds a
 * source rectangle, an offset, a dimension and an optional nine-patch rectangle. IsCompatible
 * reads the identifier from the current position, and GetSpriteResource skips it again itself, so
 * a caller that checks first must rewind the stream before reading.
 */
using System.IO;
using System.Text;

namespace Evtero.Resource.Sprite
{
	public static class SpriteBinaryProvider
	{
		const int IdLength = 8;
		/// <summary>
		/// This is the record part after its size prefix and before the nine-patch block: eight
		/// Int32 values (32 bytes), two single bytes and the Int16 dataLeft, 36 bytes in total.
		/// </summary>
		const int CommonPartSize = 4 * (4 + 2 + 2) + 4;

		public static bool IsCompatible(Stream st)
		{
			byte[] validId = { 66, 73, 78, 70, 83, 80, 82, 70 };
			byte[] idBuffer = new byte[IdLength];
			st.Read(idBuffer, 0, IdLength);
			for (int j = 0; j < IdLength; ++j)
			{
				if (idBuffer[j] != validId[j])
				{
					return false;
				}
			}
			return true;
		}

		public static SpriteResource GetSpriteResource(Stream st)
		{
			// Disposing the BinaryReader also closes st, and st.Length needs a seekable stream.
			using (var reader = new BinaryReader(st, Encoding.UTF8))
			{
				reader.ReadBytes(IdLength);
				int st_pos = IdLength;
				long streamSize = st.Length;

				short textureNameDataSize = reader.ReadInt16();
				var textureNameBytes = new byte[textureNameDataSize];
				reader.Read(textureNameBytes, 0, textureNameDataSize);
				string textureName = Encoding.UTF8.GetString(textureNameBytes, 0, textureNameBytes.Length);

				int rectCount = reader.ReadInt16();
				var spriteFrames = new SpriteFrameResource[rectCount];

				// Counts the 2-byte name length and the 2-byte frame count. The loop stops once
				// st_pos reaches the stream length, which leaves any later spriteFrames entries
				// null.
				st_pos += 4 + textureNameDataSize;

				for (int i = 0; i < rectCount && st_pos < streamSize; ++i)
				{
					short dataSize = reader.ReadInt16();

					Rectangle sourceRectangle = new Rectangle(
						reader.ReadInt32(),
						reader.ReadInt32(),
						reader.ReadInt32(),
						reader.ReadInt32());

					Point offset = new Point(
						reader.ReadInt32(),
						reader.ReadInt32());

					Size dimension = new Size(
						reader.ReadInt32(),
						reader.ReadInt32()
					);

					reader.ReadByte();
					reader.ReadByte();

					// A stored zero means the rest of the record is skipped whole. For example,
					// with dataSize 53, dataLeft becomes 17 and those bytes are skipped; then 53 >
					// 17 + 36 is false, so no nine-patch is read.
					int dataLeft = reader.ReadInt16();
					if (dataLeft == 0)
						dataLeft = dataSize - CommonPartSize;

					if (dataLeft > 0)
						reader.ReadBytes(dataLeft);

					Rectangle ninePatch = Rectangle.Invalid;
					// The nine-patch block (a bool flag, followed by four Int32 values when the
					// flag is set) is read only if bytes remain past the skipped part. Otherwise
					// NinePatch stays Rectangle.Invalid.
					if (dataSize > dataLeft + CommonPartSize)
					{
						bool hasNinePatch = reader.ReadBoolean();

						if (hasNinePatch)
						{
							ninePatch = new Rectangle(
								reader.ReadInt32(),
								reader.ReadInt32(),
								reader.ReadInt32(),
								reader.ReadInt32()
							);
						}
					}

					spriteFrames[i] = new SpriteFrameResource
					{
						SourceRectangle = sourceRectangle,
						Offset = offset,
						Dimension = dimension,
						NinePatch = ninePatch
					};
					st_pos += 2 + dataSize;
				}
				return new SpriteResource(textureName, spriteFrames);
			}
		}
	}
}
