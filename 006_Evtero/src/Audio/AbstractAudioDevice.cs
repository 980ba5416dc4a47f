/*
 * Tracks every source voice it creates so they can be paused and resumed together.
 * CreateSourceVoice registers each new voice and hooks its Disposed event, which removes the voice
 * again. Pause remembers which voices were playing, and Resume restarts only those. The lock on
 * AllAudioVoices also guards _voiceForResume.
 */
using System.Collections.Generic;
using Evtero.Platform;
using Evtero.Utils;

namespace Evtero.Audio
{
	public abstract class AbstractAudioDevice : Disposable, IAudioDevice
	{
		/// <summary>
		/// Voices that were in the Played state at the last Pause; Resume empties this list.
		/// </summary>
		private readonly List<SourceVoice> _voiceForResume;
		protected readonly List<SourceVoice> AllAudioVoices;

		public abstract AudioDeviceInfo Info { get; }

		protected AbstractAudioDevice()
		{
			_voiceForResume = new List<SourceVoice>();
			AllAudioVoices = new List<SourceVoice>(10);
		}

		public abstract SubmixVoice CreateSubmixVoice();
		public abstract AudioBuffer CreateAudioBuffer(int size);

		protected abstract SourceVoice CreateSourceVoiceInternal(PcmFormat format);

		public SourceVoice CreateSourceVoice(PcmFormat format)
		{
			SourceVoice voice = CreateSourceVoiceInternal(format);
			// A null from the backend is returned as is and is never tracked.
			if (voice != null)
			{
				voice.Disposed += SourceVoice_Disposed;
				lock (AllAudioVoices)
				{
					AllAudioVoices.Add(voice);
				}
			}
			return voice;
		}

		public MasteringVoice MasteringVoice { get; protected set; }

		public void Pause()
		{
			lock (AllAudioVoices)
			{
				for (int i = 0; i < AllAudioVoices.Count; i++)
				{
					SourceVoice voice = AllAudioVoices[i];
					// Voices already paused or stopped are paused again but not remembered, so
					// Resume leaves them as they were.
					if (voice.State == SourceVoiceState.Played)
						_voiceForResume.Add(voice);
					voice.Pause();
				}
			}
		}

		public void Resume()
		{
			lock (AllAudioVoices)
			{
				for (int i = 0; i < _voiceForResume.Count; i++)
				{
					_voiceForResume[i].Resume();
				}
				_voiceForResume.Clear();
			}
		}

		private void SourceVoice_Disposed(SourceVoice obj)
		{
			obj.Disposed -= SourceVoice_Disposed;
			lock (AllAudioVoices)
			{
				AllAudioVoices.Remove(obj);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (MasteringVoice != null)
					MasteringVoice.Dispose();
			}
		}
	}
}
