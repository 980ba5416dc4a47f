/*
 * A sound model that supplies no sounds. Every lookup returns null, whether for reel stops, spin
 * start, wins, anticipators or acceleration, so callers must cope with a missing sound object.
 */
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.Machine.Components.Infra
{
	class DummySoundModel : IReelSoundModel
	{
		public SoundPlayerSceneObject GetStopReelSound ()
		{
			return null;
		}

		public SoundPlayerSceneObject[] GetStopReelSounds ()
		{
			return null;
		}

		public SoundPlayerSceneObject GetStopReelSound (int reel)
		{
			return null;
		}

		public SoundPlayerSceneObject GetStartSpinSound ()
		{
			return null;
		}

		public SoundPlayerSceneObject GetWinSound ()
		{
			return null;
		}
		
		public SoundPlayerSceneObject GetAnticipatorSound(int reel, int anticipator)
		{
			return null;

		}

		public SoundPlayerSceneObject GetReelAccelerationSound ()
		{
			return null;
		}
	}
}
