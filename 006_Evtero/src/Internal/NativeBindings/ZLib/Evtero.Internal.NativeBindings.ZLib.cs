using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.ZLib
{
	/// <summary>
	/// Mirrors z_stream field for field. The private pointers must still be present so that later
	/// fields keep their offsets; uLong fields are C longs.
	/// </summary>
	internal struct ZStream
	{
		public IntPtr next_in;
		public UInt32 avail_in;
		public CULong total_in;

		public IntPtr next_out;
		/// <summary>
		/// avail_out is 32-bit, so a single call can output less than 4 GiB.
		/// </summary>
		public UInt32 avail_out;
		public CULong total_out;

		public IntPtr msg;

		private IntPtr state;
		private IntPtr zalloc;
		private IntPtr zfree;
		private IntPtr opaque;

		public DataType data_type;

		public CULong adler;
		private CULong reserved;
	};

	internal enum DataType
	{
		Binary  = 0,
		Ascii   = 1,
		Unknown = 2,
	};

	public enum FlushType
	{
		/// <summary>
		/// Values must match zlib's Z_* flush constants.
		/// </summary>
		NoFlush      = 0,
		PartialFlush = 1,
		SyncFlush    = 2,
		FullFlush    = 3,
		Finish       = 4,
	};
}
