/*
 * Index widths whose values equal the byte size of each type: a ushort index takes 2 bytes.
 */
namespace Evtero.Graphics.Buffers
{
	public enum IndexSize
    {
        UnsignedByte = 1,
        UnsignedShort = 2,
    }
}
