/*
 * Base for playable voices, built as a small state machine over Stopped, Played and Paused. Each
 * transition runs under LockObject and then calls the backend's Do* method. A call made in the
 * wrong state does nothing; Resume on a stopped voice is one example. Subclasses report finished
 * buffers through DoBufferEnd. Disposing raises Disposed, which the device uses to stop tracking
 * the voice.
 */
using System;

namespace Evtero.Audio
{
	public abstract class SourceVoice : AudioVoice
	{
		private SubmixVoice _outputVoice;
		private SourceVoiceState _state;
		public readonly PcmFormat Format;

		public event Action<SourceVoice> Disposed;
		public event Action BufferEnd;
		protected readonly object LockObject = new object();

		protected abstract void DoEnqueBuffer(AudioBuffer buffer);
		protected abstract void DoPlay();
		protected abstract void DoPause();
		protected abstract void DoResume();
		protected abstract void DoStop();

		protected abstract void SetOutputVoice(SubmixVoice oldVoice, SubmixVoice newVoice);

		protected SourceVoice(IAudioDevice device, PcmFormat format)
			: base(device)
		{
			Format = format;
			_state = SourceVoiceState.Stopped;
		}

		public SourceVoiceState State { get { return _state; } }

		public SubmixVoice OutputVoice
		{
			get
			{
				return _outputVoice;
			}
			set
			{
				// Assigning the current voice again is skipped; otherwise the backend gets both
				// the old and the new voice so it can reroute output.
				if (_outputVoice != value)
				{
					SubmixVoice oldVoice = _outputVoice;
					_outputVoice = value;
					SetOutputVoice(oldVoice, _outputVoice);
				}
			}
		}

		public void EnqueBuffer(AudioBuffer buffer)
		{
			lock (LockObject)
			{
				DoEnqueBuffer(buffer);
			}
		}

		public void Play()
		{
			lock (LockObject)
			{
				if (State == SourceVoiceState.Stopped)
				{
					// The state changes before DoPlay runs, so the backend already sees Played.
					_state = SourceVoiceState.Played;
					DoPlay();
				}
			}
		}

		public void Pause()
		{
			lock (LockObject)
			{
				if (State == SourceVoiceState.Played)
				{
					_state = SourceVoiceState.Paused;
					DoPause();
				}

			}
		}

		public void Resume()
		{
			lock (LockObject)
			{
				if (State == SourceVoiceState.Paused)
				{
					_state = SourceVoiceState.Played;
					DoResume();
				}

			}
		}

		public void Stop()
		{
			lock (LockObject)
			{
				// Stop is accepted from both Played and Paused and always returns the voice to
				// Stopped.
				if (State == SourceVoiceState.Played || State == SourceVoiceState.Paused)
				{
					_state = SourceVoiceState.Stopped;
					DoStop();
				}

			}
		}

		protected void DoBufferEnd()
		{
			Action handler = BufferEnd;
			if (handler != null) handler();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Action<SourceVoice> handler = Disposed;
				if (handler != null) handler(this);
			}
		}
	}
}
