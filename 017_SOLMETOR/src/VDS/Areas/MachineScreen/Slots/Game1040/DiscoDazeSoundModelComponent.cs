using Autofac;
using Evtero.Scene.V2;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;
using SOLMETOR.Areas.Machine.Components;

namespace VDS.Areas.MachineScreen.Slots.Game1040
{
    /// <summary>
    /// Adds two extra sounds, taken from a separately loaded scene, to the reel sound component.
    /// Load asks the resource builder for that scene, OnInitialize moves the named sounds into the
    /// game sound scene before base initialization, and OnDispose detaches and disposes them before
    /// base disposal. The anticipation sound is used as the speed-up sound, and the bonus-hit sound
    /// fills every anticipator slot.
    /// </summary>
    class DiscoDazeSoundModelComponent : ReelSoundModelComponent
    {
        private const string BonusHitSound = "BonusHit0";
        private const string AnticipationSound = "Anticipation";
        private const string AddSoundsContainer = "sceneSoundGame.object";

        protected override void OnInitialize()
        {
            // Runs before base.OnInitialize so the added sounds are already in the game sound
            // scene when the base sets itself up.
            RegisterAdditionalSounds(GameEnvironment.Sounds, ResourceManager.Get<SceneObject>(AddSoundsContainer), AnticipationSound, BonusHitSound);
            base.OnInitialize();
        }

        protected override void OnDispose()
        {
            DeleteAdditionalSounds(GameEnvironment.Sounds, AnticipationSound, BonusHitSound);
            base.OnDispose();
        }

        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            // All three anticipator slots refer to the same bonus-hit sound object.
            int count = 3;
            SoundPlayerSceneObject[] anticipatorSounds = new SoundPlayerSceneObject[count];
            for (int i = 0; i < count; i++)
            {
                anticipatorSounds[i] = soundScene.FindById<SoundPlayerSceneObject>(BonusHitSound);
            }
            return anticipatorSounds;
        }

        private void RegisterAdditionalSounds(SceneObject soundScene, SceneObject additionalSoundsContainer, params string[] soundNames)
        {
            foreach(var name in soundNames)
            {
                var sound = GetSoundByName(additionalSoundsContainer, name);
                // Names that are not found in the container are skipped.
                if(sound != null)
                {
                    // The sound is detached from its container before being added to the game
                    // sound scene, so it has only one parent.
                    sound.ExtractedFromParent<SoundPlayerSceneObject>();
                    soundScene.AddChild(sound);
                }
            }
        }

        private void DeleteAdditionalSounds(SceneObject soundScene, params string[] soundNames)
        {
            foreach (var name in soundNames)
            {
                var sound = GetSoundByName(soundScene, name);
                if (sound != null)
                {
                    sound.ExtractedFromParent<SoundPlayerSceneObject>();
                    sound.Dispose();
                }
            }
        }

        public override void Load(IResourceBuilder resourceBuilder)
        {
            base.Load(resourceBuilder);
            // Requests the extra sound scene here so that OnInitialize can later get it from
            // ResourceManager.
            resourceBuilder.Build<SceneObject>(AddSoundsContainer);
        }

        protected override SoundPlayerSceneObject GetSpeedUpSound(SceneObject soundScene)
        {
            return GetSoundByName(soundScene, AnticipationSound);
        }
    }
}
