/*
 * Plays audio from an IAudioDecoder through a fixed pool of buffers. DoPlay hooks the voice's
 * BufferEnd event and starts a long-running decode task. That task fills a first buffer and starts
 * the voice, then keeps decoding into free buffers and queuing them on the voice. Each BufferEnd
 * releases the semaphore once; when no buffer is free, the task waits on it and reuses the oldest
 * playing buffer. DoStop unhooks the event, wakes and joins the task, stops and frees the voice,
 * and disposes the semaphore.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Audio;

namespace Evtero.AudioPlayers
{
	public class StreamingPlayer : AbstractPlayer
	{
		readonly byte[] _ioBuffer;

		readonly AudioBuffer[] _allBuffers;

		/// <summary>
		/// Both queues are touched only by the decode task, so they are not locked.
		/// </summary>
		readonly Queue<AudioBuffer> _freeBuffers;

		readonly Queue<AudioBuffer> _playingBuffers;

		/// <summary>
		/// Guards _semaphore between the BufferEnd callback and DoStop, which disposes it.
		/// </summary>
		readonly object _lockObject;

		SourceVoice _sourceVoice;

		Semaphore _semaphore;
		Task _decodeTask;

		public IAudioDecoder Decoder;

		public StreamingPlayer(AudioSupport support, IMarshaller marshaller, int buffersCount = 3, int bufferSize = 48000)
			: base(support, marshaller)
		{
			_ioBuffer = new byte[bufferSize];
			_lockObject = new object();
			_freeBuffers = new Queue<AudioBuffer>();
			_playingBuffers = new Queue<AudioBuffer>();
			_allBuffers = new AudioBuffer[buffersCount];
			for(var i = 0; i < buffersCount; i++)
			{
				_allBuffers[i] = AudioDevice.CreateAudioBuffer(_ioBuffer.Length);
			}
		}

		void PrepareBuffers()
		{
			Decoder.Seek(0L);

			_freeBuffers.Clear();
			_playingBuffers.Clear();
			for(var i = 0; i < _allBuffers.Length; ++i)
			{
				_freeBuffers.Enqueue(_allBuffers[i]);
			}

			// If the decoder yields nothing, no buffer is queued and Decode skips playback.
			var head = _freeBuffers.Peek();
			var count = Decoder.Read(_ioBuffer, 0, _ioBuffer.Length);
			if(count > 0)
			{
				head.SetData(Decoder.Format, _ioBuffer, count);
				_playingBuffers.Enqueue(_freeBuffers.Dequeue());
			}
		}
		
		void Decode(CancellationToken cancellationToken)
		{
			if(!cancellationToken.IsCancellationRequested)
			{
				PrepareBuffers();
				if(!cancellationToken.IsCancellationRequested && _playingBuffers.Count > 0)
				{
					_sourceVoice.EnqueBuffer(_playingBuffers.Peek());
					_sourceVoice.Play();
					DecodeLoop(cancellationToken);
					WaitPlayingBuffers(cancellationToken);
				}
			}
			
			DoPlayingFinish(cancellationToken);
		}

		void DecodeLoop(CancellationToken cancellationToken)
		{
			while(true)
			{
				if(cancellationToken.IsCancellationRequested)
				{
					break;
				}

				AudioBuffer buffer;
				if(_freeBuffers.Count == 0)
				{
					_semaphore.WaitOne();
					// After a wait, the oldest queued playing buffer is taken for reuse.
					buffer = _playingBuffers.Dequeue();
					if(cancellationToken.IsCancellationRequested)
					{
						break;
					}
				}
				else
				{
					buffer = _freeBuffers.Dequeue();
				}
				var count = Decoder.Read(_ioBuffer, 0, _ioBuffer.Length);
				if(count > 0)
				{
					buffer.SetData(Decoder.Format, _ioBuffer, count);
					_sourceVoice.EnqueBuffer(buffer);
					_playingBuffers.Enqueue(buffer);
				}
				else
				{
					// A read of 0 bytes means the end of the stream, so the buffer goes back to
					// the free queue. When looping, the decoder seeks to the start instead of
					// stopping.
					_freeBuffers.Enqueue(buffer);
					if(!Looping)
					{
						break;
					}
					Decoder.Seek(0L);
				}
			}
		}

		void WaitPlayingBuffers(CancellationToken cancellationToken)
		{
			// Waits once for each buffer still in the playing queue, matching one BufferEnd
			// release per buffer.
			var count = _playingBuffers.Count;
			for(var i = 0; i < count; i++)
			{
				if(cancellationToken.IsCancellationRequested)
				{
					break;
				}
				_semaphore.WaitOne();
			}
		}

		void StartDecoding(CancellationToken token)
		{
			// Starts at zero, so each WaitOne matches either a BufferEnd release or the release in
			// CancelDecoding.
			_semaphore = new Semaphore(0, int.MaxValue);
			// CancellationToken.None lets the task always run Decode, which checks the token
			// itself and always reaches DoPlayingFinish.
			_decodeTask = Task.Factory.StartNew(() => { Decode(token); }, CancellationToken.None, TaskCreationOptions.LongRunning | TaskCreationOptions.HideScheduler, TaskScheduler.Default);
		}

		void CancelDecoding()
		{
			// One release wakes a decode thread blocked in WaitOne, so it can recheck the token
			// before Wait joins it.
			_semaphore.Release();
			_decodeTask.Wait();
		}

		protected override SourceVoice PrepareVoice()
		{
			if(Decoder == null) return null;
			_sourceVoice = VoiceManager.AllocateSourceVoice(Decoder.Format);
			return _sourceVoice;
		}

		protected override void DoPlay(CancellationToken token)
		{
			_sourceVoice.BufferEnd += _sourceVoice_BufferEnd;
			StartDecoding(token);
		}

		void _sourceVoice_BufferEnd()
		{
			lock(_lockObject)
			{
				// The semaphore is null after DoStop, so a late BufferEnd does nothing.
				if(_semaphore != null)
				{
					_semaphore.Release();
				}
			}
		}

		protected override void DoStop()
		{
			_sourceVoice.BufferEnd -= _sourceVoice_BufferEnd;
			CancelDecoding();
			_sourceVoice.Stop();
			VoiceManager.FreeAudioVoice(_sourceVoice);
			lock(_lockObject)
			{
				_semaphore.Dispose();
				_semaphore = null;
			}
		}

		protected override void DoPause()
		{
			_sourceVoice.Pause();
		}

		protected override void DoResume()
		{
			_sourceVoice.Resume();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if(!disposing) return;

			for(var i = 0; i < _allBuffers.Length; ++i)
			{
				_allBuffers[i].Dispose();
			}
		}
	}
}
