/*
 * Reel sound model that passes all standard sounds and settings to the SOLMETOR base model and
 * adds a separate bonus win sound.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using System.Collections.Generic;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1002
{
	class RapidCashReelSoundModel : SOLMETORReelSoundModel
	{
		private readonly SoundPlayerSceneObject _bonusWinSound;

		public RapidCashReelSoundModel(
			SoundPlayerSceneObject[] stopReel, 
			SoundPlayerSceneObject startSpin, 
			SoundPlayerSceneObject[] winSounds, 
			IList<SoundPlayerSceneObject> anticipators, 
			SoundPlayerSceneObject speedUp, 
			SoundPlayerSceneObject bonusSound, 
			IReelStateProvider reelStateProvider, 
			IWinSoundConfig winSoundConfig, 
			SoundPlayerSceneObject bonusWinSound
			)
			: base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
		{
			_bonusWinSound = bonusWinSound;
		}

		/// <summary>
		/// Returns the object given at construction unchanged, so a null passed in comes back as
		/// null.
		/// </summary>
		public override SoundPlayerSceneObject GetBonusWinSound()
		{
			return _bonusWinSound;
		}

	}
}
