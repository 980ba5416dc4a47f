/*
 * Interop shapes for the native Ogg/Vorbis layer. Two structs copy libogg's packing-buffer and
 * sync-state layouts field for field. Each I/O operation comes as a pair of delegates: a cdecl
 * delegate with the raw native signature plus an instance pointer, and a public managed callback
 * that takes plain int and long arguments and no instance pointer.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Audio.Ogg;

namespace Evtero.Internal.NativeBindings.Ogg
{
	internal struct NativeOggPackBuffer
	{
		internal Int32 EndByte;
		internal Int32 EndBit;
		internal IntPtr Buffer;
		internal IntPtr Ptr;
		internal Int32 Storage;
	}

	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	internal delegate nuint ReadFunctionDelegate (IntPtr ptr, nuint size, nuint nmemb, IntPtr instancePtr);
	public delegate int ReadCallback (IntPtr ptr, int size, int nmemb);

	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	internal delegate int SeekFunctionDelegate (IntPtr instancePtr, long offset, int whence);
	public delegate int SeekCallback (long offset, NativeSeekMode whence);

	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	internal delegate CLong TellFunctionDelegate (IntPtr instancePtr);
	public delegate long TellCallback ();

	[UnmanagedFunctionPointer (CallingConvention.Cdecl)]
	internal delegate int CloseFunctionDelegate (IntPtr instancePtr);

	/// <summary>
	/// Fields are marshalled in declaration order (read, seek, close, tell), so reordering them
	/// would hand the native side the wrong function pointers.
	/// </summary>
	internal struct NativeCallbacks
	{
		internal ReadFunctionDelegate ReadFunction;
		internal SeekFunctionDelegate SeekFunction;
		internal CloseFunctionDelegate CloseFunction;
		internal TellFunctionDelegate TellFunction;
	}

	internal struct NativeOggSyncState
	{
		internal IntPtr Data;
		internal Int32 Storage;
		internal Int32 Fill;
		internal Int32 Returned;
		internal Int32 Unsyncronized;
		internal Int32 HeaderBytes;
		internal Int32 BodyBytes;
	}
}
