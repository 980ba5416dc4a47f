/*
 * Wraps a source stream in a circular buffer so that video decoding reads prefetched data. At
 * initialization, a pumper copies chunks from BufferedStream into a waitable circular buffer, and
 * a precaching stream over that buffer is assigned to the base class's Stream before the base
 * decoder setup runs. Buffer state, end-of-stream and error notifications come from the precaching
 * stream and are posted to the game context, where they update IsBuffering, Stopped and Paused and
 * raise this node's events. Frame updates are suspended while buffering.
 */
using System;
using System.IO;
using Evtero.Components;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class VideoBufferedStreamingNode : VideoStreamingNode
	{
		private CircularBufferPumper _pumper;

		private bool _isBuffering;

		private bool _stopped;

		/// <summary>
		/// Provided stream will be buffered and decoded.
		/// </summary>
		public readonly Reference<Stream> BufferedStream;

		/// <summary>
		/// Specifies how much BufferedStream can hold.
		/// </summary>
		public int BufferCapacity;

		/// <summary>
		/// The size of an atomic read/write operation to retrieve/feed data into the buffered stream.
		/// </summary>
		public int ChunkSize;

		public int TailSize;

		public int Edge;

		public event Action<Exception> ExceptionOccured;

		public event Action StreamEnded;

		public event Action<bool> BufferingChanged;

		public VideoBufferedStreamingNode(Game game)
			: base(game)
		{
			BufferedStream = new Reference<Stream>();

			// The defaults are a 524288-byte buffer filled 4096 bytes at a time, so the buffer
			// holds 128 chunks; tail and edge both start equal to the chunk size.
			BufferCapacity = 512 * 1024;
			ChunkSize = 4096;
			TailSize = ChunkSize;
			Edge = ChunkSize;
		}

		public bool IsBuffering
		{
			get { return _isBuffering; }
			private set
			{
				if (_isBuffering != value)
				{
					_isBuffering = value;
					if(BufferingChanged != null)
					{
						BufferingChanged(_isBuffering);
					}
				}
			}
		}

		public bool Stopped
		{
			get { return _stopped; }
		}

		protected override bool CanUpdate
		{
			get { return base.CanUpdate && !_isBuffering; }
		}

		protected override void OnInitialize()
		{
			// With no source stream, nothing is buffered, and the base class decodes whatever
			// Stream already holds.
			if (BufferedStream.Value != null)
			{
				var buffer = new WaitableCircularBuffer(BufferCapacity);
				var stream = new PrecacheBufferedStream(TailSize, Edge, buffer);

				_pumper = new CircularBufferPumper(ChunkSize, BufferedStream.Value, buffer);

				stream.ExceptionOccured += Stream_ExceptionOccured;
				stream.StreamEnded += Stream_StreamEnded;
				stream.BufferStateChanged += Stream_BufferStateChanged;

				// This has to happen before base.OnInitialize, which builds the decoder from
				// Stream.Value.
				Stream.ReAssign(stream);
			}

			base.OnInitialize();
		}

		private void Stream_BufferStateChanged(BufferState state)
		{
			switch (state)
			{
				case BufferState.Buffering:
					// State changes are posted to the game context instead of being applied in the
					// handler's calling context, so IsBuffering and BufferingChanged are only
					// touched there.
					ContextMarshaller.MarshalAsync(Game, () => IsBuffering = true);
					break;

				case BufferState.Full:
					ContextMarshaller.MarshalAsync(Game, () => IsBuffering = false);
					break;
			}
		}

		protected override void OnDeinitialize()
		{
			if (_pumper != null)
			{
				_pumper.Dispose();
			}

			base.OnDeinitialize();

			Stream.ReAssign(null);
		}

		private void Stream_StreamEnded(PrecacheBufferedStream stream)
		{
			// Unsubscribing first means that this stream's end is reported at most once.
			stream.StreamEnded -= Stream_StreamEnded;

			ContextMarshaller.MarshalAsync(Game, () =>
				                                     {
					                                     _stopped = true;
					                                     Paused = false;
					                                     IsBuffering = false;

					                                     if (StreamEnded != null)
					                                     {
						                                     StreamEnded();
					                                     }
				                                     });
		}

		private void Stream_ExceptionOccured(PrecacheBufferedStream stream, Exception obj)
		{
			stream.ExceptionOccured -= Stream_ExceptionOccured;

			ContextMarshaller.MarshalAsync(Game, () =>
				                                     {
					                                     _stopped = true;
					                                     Paused = false;
					                                     IsBuffering = false;

					                                     if (ExceptionOccured != null)
					                                     {
						                                     ExceptionOccured(obj);
					                                     }
				                                     });
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				BufferedStream.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
