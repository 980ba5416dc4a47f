/*
 * Decompresses data read from another stream through the native ZLib binding. Compressed input is
 * pulled in 4096-byte chunks into an internal buffer. Input left unused stays there between Read
 * calls, tracked by _internalBufferPos together with the input count kept in the native state.
 * Read returns as soon as the request is filled, the compressed stream ends or the source runs
 * dry. Writing, seeking and lengths are not supported, and Dispose ends the native inflater
 * without disposing the source stream.
 */
using System;
using System.IO;
using Evtero.Internal.NativeBindings.ZLib;

namespace Evtero.Zlib
{
	public class InflateStream : Stream
	{
		private const int DefaultBufferSize = 4096;
		public const int MaxWindowBits = 15;
		private readonly Stream _inStream;
		private readonly byte[] _internalBuffer;

		private readonly Evtero.Internal.NativeBindings.ZLib.ZLib _zLib;

		private int _internalBufferPos;

		public InflateStream (Stream stream, WindowBits windowBits = WindowBits.ZLib)
		{
			_inStream = stream;
			_internalBuffer = new byte[DefaultBufferSize];
			_zLib = new Evtero.Internal.NativeBindings.ZLib.ZLib ();
			ReturnCode errorcode = _zLib.InflateInit (windowBits);
			if (errorcode != ReturnCode.Ok)
			{
				throw new Exception ("Error during initialization ZLib: " + Evtero.Internal.NativeBindings.ZLib.ZLib.GetErrorMessage (errorcode));
			}
		}

		protected override void Dispose (bool disposing)
		{
			_zLib.InflateEnd ();
			base.Dispose (disposing);
		}

		/// <summary>
		/// Reads up to count decompressed bytes into the memory at buffer plus offset, after
		/// checking that offset plus count fits within bufferSize; a zero count returns 0 without
		/// touching zlib. Example: asking for 100 bytes when only 30 remain returns 30 once zlib
		/// reports StreamEnd.
		/// </summary>
		public unsafe int Read (IntPtr buffer, int bufferSize, int offset, int count)
		{
			if (offset + count > bufferSize)
			{
				throw new InvalidOperationException ();
			}

			if (count == 0)
			{
				return 0;
			}

			int totalReaded = 0;

			byte* pin_buffer = (byte*)(IntPtr)(buffer + offset);
			{
				fixed (byte* pinInternalBuffer = &_internalBuffer[0])
				{
					// Only the input pointer is reset here; InAvailableBytes keeps the value the
					// previous call left, so leftover input resumes at _internalBufferPos.
					_zLib.InBuffer = new IntPtr (pinInternalBuffer + _internalBufferPos);
					_zLib.OutBuffer = new IntPtr (pin_buffer);
					_zLib.OutAvailableBytes = count;
					while (_zLib.OutAvailableBytes != 0)
					{
						// With no input left, the buffer is refilled from its start; a source at
						// its end yields 0 bytes.
						if (_zLib.InAvailableBytes == 0)
						{
							_internalBufferPos = 0;
							_zLib.InBuffer = new IntPtr (pinInternalBuffer);
							_zLib.InAvailableBytes = _inStream.Read (_internalBuffer, 0, DefaultBufferSize);
						}

						int lastAvailableInBytes = _zLib.InAvailableBytes;
						int lastAvailableOutBytes = _zLib.OutAvailableBytes;
						ReturnCode errorcode = _zLib.Inflate (FlushType.NoFlush);
						_internalBufferPos += lastAvailableInBytes - _zLib.InAvailableBytes;
						totalReaded += lastAvailableOutBytes - _zLib.OutAvailableBytes;
						// A pass with no input and no output means the source is exhausted, so the
						// loop ends with what has been produced.
						if (lastAvailableInBytes == 0 && lastAvailableOutBytes == _zLib.OutAvailableBytes)
						{
							break;
						}
						if (errorcode == ReturnCode.StreamEnd)
						{
							break;
						}

						if (errorcode != ReturnCode.Ok)
						{
							throw new Exception ("ZLib Error: " + Evtero.Internal.NativeBindings.ZLib.ZLib.GetErrorMessage (errorcode));
						}
					}
				}
			}

			return totalReaded;
		}

		/// <summary>
		/// Passes the array's full length as bufferSize so the offset and count check covers the
		/// whole array.
		/// </summary>
		public override unsafe int Read (byte[] buffer, int offset, int count)
		{
			fixed (byte* bufferPtr = buffer)
			{
				return Read ((IntPtr)bufferPtr, buffer.Length, offset, count);
			}
		}

		public override void Write (byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException ("Write not supported");
		}

		public override void Flush ()
		{
			throw new NotSupportedException ("Flush not supported");
		}

		public override bool CanRead
		{
			get { return _inStream.CanRead; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override long Seek (long offset, SeekOrigin origin)
		{
			throw new NotSupportedException ("Seek not supported");
		}

		public override void SetLength (long value)
		{
			throw new NotSupportedException ("SetLength not supported");
		}

		public override long Length
		{
			get { throw new NotSupportedException ("Length not supported"); }
		}

		public override long Position
		{
			get { throw new NotSupportedException ("Position not supported."); }
			set { throw new NotSupportedException ("Position not supported."); }
		}
	}
}
