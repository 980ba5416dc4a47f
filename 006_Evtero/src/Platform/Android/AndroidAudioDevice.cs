/*
 * Ties OpenSL pulled audio to the host activity's lifecycle and audio focus. The device subscribes
 * to both activity events when it is built and unsubscribes in Dispose. Play starts only while the
 * activity has its Active bit set. A state change resumes only on ActiveFocused and pauses once
 * Active clears. Focus loss pauses, while focus gain resumes only if the activity is still active.
 */
using System;
using Android.Media;
using Evtero.Internal.Audio.OpenSL;

namespace Evtero.Platform.Android
{
	public class AndroidAudioDevice : OpenSlPullingAudioDevice
	{
		private readonly AndroidActivity _activity;

		public AndroidAudioDevice(AndroidActivity activity)
		{
			_activity = activity;
			_activity.ActivityStateChanged += ActivityStateChanged;
			_activity.AudioFocusChanged += AudioFocusChanged;
		}

		/// <summary>
		/// A player started while the activity is inactive is ignored, not queued for later.
		/// </summary>
		public override void Play(IntPtr player)
		{
			if ((_activity.ActivityState & ActivityState.Active) != 0)
			{
				base.Play(player);
			}
		}
		
		void ActivityStateChanged(ActivityState state)
		{
			if (state == ActivityState.ActiveFocused)
			{
				Resume();
			}
			else if ((state & ActivityState.Active) == 0)
			{
				Pause();
			}
		}		
		
		void AudioFocusChanged(AudioFocus focusChanged)
		{
			switch (focusChanged)
			{
				case AudioFocus.Loss:
				case AudioFocus.LossTransient:
				case AudioFocus.LossTransientCanDuck:
					 Pause();
					break;
				case AudioFocus.Gain:
				case AudioFocus.GainTransient:
				case AudioFocus.GainTransientMayDuck:
					if ((_activity.ActivityState & ActivityState.Active) != 0)
					{
						Resume();
					}
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribing stops the activity's events from keeping this device alive and
				// calling it after disposal.
				_activity.ActivityStateChanged -= ActivityStateChanged;
				_activity.AudioFocusChanged -= AudioFocusChanged;
			}
			base.Dispose(disposing);
		}
	}
}
