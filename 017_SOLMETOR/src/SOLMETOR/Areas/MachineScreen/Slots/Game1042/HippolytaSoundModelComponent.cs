/*
 * Moves this game's extra sounds from the root scene into the shared sound scene, then tells the
 * reel sound model which of them to use for speed-up and anticipation, and removes them again on
 * disposal.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using SF.Common.Utils;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    class HippolytaSoundModelComponent : ReelSoundModelComponent
	{
        const string AccelerationSound = "Anticipation";
        const string AnticipationSound = "BonusHit0";
        const string BonusLoopSound = "BonusLoop";

		protected override void OnInitialize()
		{
            RegisterAdditionalSounds(GameEnvironment.Sounds, GameEnvironment.RootScene,
                AnticipationSound, AccelerationSound, BonusLoopSound);
			// The extra sounds are moved into the sound scene before base initialization runs, so
			// lookups in that scene during initialization can find them.
			base.OnInitialize ();
		}


        void RegisterAdditionalSounds(SceneObject soundScene, SceneObject additionalSoundsContainer, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                // A missing sound is skipped rather than failing, and any that are found are
                // detached from their old parent before being added to the sound scene.
                var sound = GetSoundByName(additionalSoundsContainer, soundName);
                if (sound != null)
                {
                    sound.ExtractedFromParent();
                    soundScene.AddChild(sound);
                }
            }
        }

        void DeleteAdditionalSounds(SceneObject soundScene, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                var sound = GetSoundByName(soundScene, soundName);
                if (sound != null)
                {
                    sound.ExtractedFromParent();
                    // Each sound is detached before it is disposed, so the sound scene holds no
                    // disposed children when base disposal runs.
                    sound.Dispose();
                }
            }
        }

        protected override SoundPlayerSceneObject GetSpeedUpSound(SceneObject soundScene)
        {
            return GetSoundByName(soundScene, AccelerationSound);
        }

        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            // Returns six entries: the same "BonusHit0" instance in the first five slots and the
            // bonus loop in the last; FindById may leave any of them null if the sound is absent.
            int animCount = 5;
            var sounds = new SoundPlayerSceneObject[animCount + 1];
            var accelSound = soundScene.FindById<SoundPlayerSceneObject>(AnticipationSound);
            for (int i = 0; i < animCount; i++)
            {
                sounds[i] = accelSound;
            }
            sounds[animCount] = soundScene.FindById<SoundPlayerSceneObject>(BonusLoopSound);
            return sounds;
        }

        protected override void OnDispose()
        {
            DeleteAdditionalSounds(GameEnvironment.Sounds, AccelerationSound, AnticipationSound, BonusLoopSound);
            
            base.OnDispose();
        }
    }
}
