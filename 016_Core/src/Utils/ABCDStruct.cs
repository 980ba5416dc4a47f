/*
 * Four unsigned 32-bit fields named A, B, C and D.
 */
namespace Core.Utils
{
	internal struct ABCDStruct
	{
		public uint A;
		public uint B;
		public uint C;
		public uint D;
	}
}
