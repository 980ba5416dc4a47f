/*
 * Compresses everything written to it through the native ZLib binding and writes the output to
 * another stream. Compressed bytes collect in a 4096-byte buffer, which goes to the output stream
 * each time it fills. Flush drives the compressor with FlushType.Finish until it reports
 * StreamEnd, then writes what is left. Dispose flushes and then ends the native compressor without
 * disposing the output stream. Reading, seeking and lengths are not supported.
 */
using System;
using System.IO;
using Evtero.Internal.NativeBindings.ZLib;

namespace Evtero.Zlib
{
	public class DeflateStream : Stream
	{
		private const int DefaultBufferSize = 4096;

		private readonly Stream _outStream;
		private readonly byte[] _internalBuffer;
		private readonly Evtero.Internal.NativeBindings.ZLib.ZLib _zlib;
		/// <summary>
		/// Count of compressed bytes held in _internalBuffer and not yet written out; it carries
		/// over between Write calls.
		/// </summary>
		private int _internalBufferPos;

		public DeflateStream (Stream stream, CompressionLevel level)
		{
			_outStream = stream;
			_internalBuffer = new byte[DefaultBufferSize];
			_zlib = new Evtero.Internal.NativeBindings.ZLib.ZLib ();
			ReturnCode errorcode = _zlib.DeflateInit (level);
			if (errorcode != ReturnCode.Ok)
			{
				throw new Exception ("Error during initialization ZLib: " + Evtero.Internal.NativeBindings.ZLib.ZLib.GetErrorMessage (errorcode));
			}
		}

		public DeflateStream (Stream stream, CompressionLevel level, WindowBits windowBits)
		{
			_outStream = stream;
			_internalBuffer = new byte[DefaultBufferSize];
			_zlib = new Evtero.Internal.NativeBindings.ZLib.ZLib ();
			ReturnCode errorcode = _zlib.DeflateInit (level, windowBits);
			if (errorcode != ReturnCode.Ok)
			{
				throw new Exception ("Error during initialization ZLib: " + Evtero.Internal.NativeBindings.ZLib.ZLib.GetErrorMessage (errorcode));
			}
		}

		public DeflateStream (Stream stream) : this (stream, CompressionLevel.Default)
		{
		}

		protected override void Dispose (bool disposing)
		{
			try
			{
				if (disposing)
				{
					Flush ();
				}
			}
			finally
			{
				// In finally so the native state is released even when the last Flush throws.
				_zlib.DeflateEnd ();
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Native pointers into both buffers are valid only inside the fixed block, so each call
		/// points zlib again at the current fill position and at the caller's data. It returns once
		/// zlib has taken all count input bytes, even if their compressed form has not yet reached
		/// the output stream.
		/// </summary>
		public override unsafe void Write (byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return;
			}

			fixed (byte* pinInternalBuffer = &_internalBuffer[0], pinBuffer = &buffer[offset])
			{
				_zlib.OutBuffer = new IntPtr(pinInternalBuffer + _internalBufferPos);
				_zlib.OutAvailableBytes = DefaultBufferSize - _internalBufferPos;
				_zlib.InBuffer = new IntPtr(pinBuffer);
				_zlib.InAvailableBytes = count;
				while (_zlib.InAvailableBytes != 0)
				{
					// A full buffer is written out whole before more is compressed, so until Flush
					// the output stream only receives 4096-byte blocks.
					if (_zlib.OutAvailableBytes == 0)
					{
						_outStream.Write(_internalBuffer, 0, DefaultBufferSize);
						_internalBufferPos = 0;
						_zlib.OutBuffer = new IntPtr (pinInternalBuffer);
						_zlib.OutAvailableBytes = DefaultBufferSize;
					}

					int lastAvailableBytes = _zlib.OutAvailableBytes;
					ReturnCode errorcode = _zlib.Deflate (FlushType.NoFlush);
					// Output is measured by how much the free space shrank. Example: with the
					// buffer at 4000, free space starts at 96; if Deflate leaves 0, the position
					// becomes 4096 and the next pass writes the block and restarts at 0.
					_internalBufferPos += (lastAvailableBytes - _zlib.OutAvailableBytes);
					if (errorcode != ReturnCode.Ok)
					{
						throw new Exception ("ZLib Error: " + Evtero.Internal.NativeBindings.ZLib.ZLib.GetErrorMessage (errorcode));
					}
				}
			}
		}

		public override int Read (byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException ("Read not supported");
		}

		public override unsafe void Flush ()
		{
			fixed (byte* pinbuffer = &_internalBuffer[0])
			{
				_zlib.OutBuffer = new IntPtr (pinbuffer + _internalBufferPos);
				_zlib.OutAvailableBytes = DefaultBufferSize - _internalBufferPos;
				_zlib.InBuffer = IntPtr.Zero;
				_zlib.InAvailableBytes = 0;
				ReturnCode result = ReturnCode.Ok;
				// Each pass finishes as much as fits, writes whatever the buffer holds and empties
				// it, until zlib signals the end of the stream.
				while (result != ReturnCode.StreamEnd)
				{
					int lastAvailableBytes = _zlib.OutAvailableBytes;
					// Write can leave the buffer completely full. In that case no room is offered
					// to zlib, the full block is written, and the next pass compresses into the
					// emptied buffer.
					if (lastAvailableBytes > 0)
					{
						result = _zlib.Deflate (FlushType.Finish);
						_internalBufferPos += (lastAvailableBytes - _zlib.OutAvailableBytes);
						if (result != ReturnCode.Ok && result != ReturnCode.StreamEnd)
						{
							throw new Exception ("ZLib Error: " + Evtero.Internal.NativeBindings.ZLib.ZLib.GetErrorMessage (result));
						}
					}

					_outStream.Write (_internalBuffer, 0, _internalBufferPos);
					_internalBufferPos = 0;
					_zlib.OutBuffer = new IntPtr (pinbuffer);
					_zlib.OutAvailableBytes = DefaultBufferSize;
				}
			}

			// The output stream is flushed only after the last block reaches it.
			_outStream.Flush ();
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return _outStream.CanWrite; }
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
