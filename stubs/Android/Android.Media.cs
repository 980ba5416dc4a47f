// Stand-in for the Xamarin.Android host (Mono.Android): android.media's audio focus.
// The app is the only one playing here, so focus is always granted and never taken away.
using Android.Runtime;

namespace Android.Media
{
	public enum Stream
	{
		Music = 3,
	}

	public enum AudioFocus
	{
		LossTransientCanDuck = -3,
		LossTransient = -2,
		Loss = -1,
		Gain = 1,
		GainTransient = 2,
		GainTransientMayDuck = 3,
	}

	public class AudioManager : Java.Lang.Object
	{
		internal AudioManager ()
		{
		}

		public void RequestAudioFocus (IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint)
		{
		}

		public void AbandonAudioFocus (IOnAudioFocusChangeListener l)
		{
		}

		public interface IOnAudioFocusChangeListener : IJavaObject
		{
			void OnAudioFocusChange (AudioFocus focusChange);
		}
	}
}
