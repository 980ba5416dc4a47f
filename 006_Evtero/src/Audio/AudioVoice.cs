/*
 * Base voice whose volume starts at 1 and reports each change.
 */
using System;

namespace Evtero.Audio
{
	public abstract class AudioVoice : AudioObject
	{
		private float _volume;

		public event Action<float> VolumeChanged;

		protected abstract void SetVolume(float volume);

		protected AudioVoice(IAudioDevice device)
			: base(device)
		{
			_volume = 1;
		}

		public float Volume
		{
			get { return _volume; }
			// Every assignment, even of the same value, is pushed to the backend through SetVolume
			// before VolumeChanged is raised with the new value.
			set
			{
				_volume = value;
				SetVolume(_volume);
				if (VolumeChanged != null)
					VolumeChanged(_volume);
			}
		}
	}
}
