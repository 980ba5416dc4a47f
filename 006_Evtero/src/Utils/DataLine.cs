/*
 * A slice of a byte array, given by a start offset and a length.
 */
namespace Evtero.Utils
{
	public struct DataLine
	{
		public byte[] Data;
		public int Offset;
		public int Length;
	}
}
