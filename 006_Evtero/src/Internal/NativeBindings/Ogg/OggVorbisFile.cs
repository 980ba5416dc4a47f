using System;
using System.Runtime.InteropServices;
using Evtero.Audio.Ogg;
using Evtero.Utils;

namespace Evtero.Internal.NativeBindings.Ogg
{
	/// <summary>
	/// The first fields of vorbis_info; rate is a C long.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct VorbisInfo
	{
		public int Version;
		public int Channels;
		private CLong _rate;

		public int Rate {
			get { return (int)_rate.Value; }
		}
	}

	/// <summary>
	/// One libvorbisfile OggVorbis_File, kept in native memory and fed by an <see cref="OggIoSystem"/>
	/// through the read, seek, close and tell callbacks. Clear releases both.
	/// </summary>
	public class OggVorbisFile
	{
		private const string VorbisFileLibrary = "libvorbisfile.so";
		/// <summary>
		/// Room for an OggVorbis_File, which libvorbisfile fills; it is far smaller than this.
		/// </summary>
		private const int NativeFileSize = 4096;

		private static readonly ReadFunctionDelegate ReadFunction = Read;
		private static readonly SeekFunctionDelegate SeekFunction = Seek;
		private static readonly CloseFunctionDelegate CloseFunction = Close;
		private static readonly TellFunctionDelegate TellFunction = Tell;

		private readonly OggIoSystem _ioSystem;
		private IntPtr _file;

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern int ov_open_callbacks (IntPtr datasource, IntPtr vf, IntPtr initial, CLong ibytes, NativeCallbacks callbacks);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern int ov_clear (IntPtr vf);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr ov_info (IntPtr vf, int link);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern long ov_pcm_total (IntPtr vf, int i);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern double ov_time_total (IntPtr vf, int i);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern CLong ov_read (IntPtr vf, IntPtr buffer, int length, int bigendianp, int word, int sgned, out int bitstream);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern CLong ov_seekable (IntPtr vf);

		[DllImport (VorbisFileLibrary, CallingConvention = CallingConvention.Cdecl)]
		private static extern int ov_pcm_seek (IntPtr vf, long pos);

		public OggVorbisFile (OggIoSystem ioSystem)
		{
			_ioSystem = ioSystem;
			_file = Marshal.AllocHGlobal (NativeFileSize);
			unsafe {
				new Span<byte> ((void*)_file, NativeFileSize).Clear ();
			}
		}

		/// <summary>
		/// 0 on success, else libvorbisfile's negative OV_* error.
		/// </summary>
		public int Open (IntPtr initial, int ibytes)
		{
			var callbacks = new NativeCallbacks {
				ReadFunction = ReadFunction,
				SeekFunction = SeekFunction,
				CloseFunction = CloseFunction,
				TellFunction = TellFunction
			};
			return ov_open_callbacks (_ioSystem.Handle, _file, initial, new CLong (ibytes), callbacks);
		}

		public void Clear ()
		{
			if (_file != IntPtr.Zero) {
				ov_clear (_file);
				Marshal.FreeHGlobal (_file);
				_file = IntPtr.Zero;
				_ioSystem.Dispose ();
			}
		}

		public VorbisInfo Info {
			get { return Marshal.PtrToStructure<VorbisInfo> (ov_info (_file, -1)); }
		}

		/// <summary>
		/// Length in sample frames.
		/// </summary>
		public long PcmLength {
			get { return ov_pcm_total (_file, -1); }
		}

		/// <summary>
		/// Length in seconds.
		/// </summary>
		public double Duration {
			get { return ov_time_total (_file, -1); }
		}

		public bool IsSeekable {
			get { return ov_seekable (_file).Value != 0; }
		}

		/// <summary>
		/// Bytes decoded into buffer, 0 at the end of the stream, or a negative OV_* error.
		/// </summary>
		public int Read (IntPtr buffer, int length, int bigEndian, int wordSize, int signed, out int bitstream)
		{
			return (int)ov_read (_file, buffer, length, bigEndian, wordSize, signed, out bitstream).Value;
		}

		/// <summary>
		/// Seeks to a sample frame.
		/// </summary>
		public int Seek (long pcmOffset)
		{
			return ov_pcm_seek (_file, pcmOffset);
		}

		private static nuint Read (IntPtr ptr, nuint size, nuint nmemb, IntPtr instancePtr)
		{
			return (nuint)NativeObject.Cast<OggIoSystem> (instancePtr).RawStreamRead (ptr, (int)size, (int)nmemb);
		}

		private static int Seek (IntPtr instancePtr, long offset, int whence)
		{
			return NativeObject.Cast<OggIoSystem> (instancePtr).RawStreamSeek (offset, whence);
		}

		private static int Close (IntPtr instancePtr)
		{
			return 0;
		}

		private static CLong Tell (IntPtr instancePtr)
		{
			return new CLong ((nint)NativeObject.Cast<OggIoSystem> (instancePtr).RawStreamTell ());
		}
	}
}
