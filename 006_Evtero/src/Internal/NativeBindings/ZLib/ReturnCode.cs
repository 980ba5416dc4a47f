namespace Evtero.Internal.NativeBindings.ZLib
{
	/// <summary>
	/// zlib's Z_* return codes.
	/// </summary>
	public enum ReturnCode
	{
		Ok           = 0,
		StreamEnd    = 1,
		NeedDict     = 2,
		Errno        = -1,
		StreamError  = -2,
		DataError    = -3,
		MemError     = -4,
		BufError     = -5,
		VersionError = -6,
	};
}
