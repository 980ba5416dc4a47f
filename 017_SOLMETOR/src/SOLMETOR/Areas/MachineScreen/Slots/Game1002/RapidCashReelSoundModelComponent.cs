/*
 * Makes the reel sound model component produce RapidCashReelSoundModel instances, adding a bonus
 * win sound found by id in the game's sounds.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1002
{
	class RapidCashReelSoundModelComponent : ReelSoundModelComponent
	{
		private SoundPlayerSceneObject _bonusWinSound;

		protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus = null)
		{
			// Arguments map by position: soundWrap becomes the model's speed-up sound, bonus
			// becomes its bonus sound, and the looked-up bonus win sound goes last.
			return new RapidCashReelSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig(), _bonusWinSound);
		}

		protected override void OnInitialize()
		{
			// Set before base.OnInitialize, so any model the base builds during initialization
			// already receives it.
			_bonusWinSound = GameEnvironment.Sounds.FindById<SoundPlayerSceneObject>("bonus_win_sound");
			base.OnInitialize();
		}
	}
}
