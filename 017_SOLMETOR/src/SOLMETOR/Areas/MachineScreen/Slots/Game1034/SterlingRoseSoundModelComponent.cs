/*
 * Adds an Anticipation sound to the reel sound model. On initialization the sound is moved from
 * the root scene into the sounds scene and then supplied as the speed-up sound. On disposal it is
 * detached from the sounds scene and disposed. A sound that cannot be found is skipped in both
 * directions.
 */
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
    using SOLMETOR.Areas.Machine.Components;
    using Evtero.Scene.V2;
    using SF.Common;
    using SF.Common.Utils;

    class SterlingRoseSoundModelComponent : ReelSoundModelComponent
    {
        private const string AnticipationSound = "Anticipation";

        protected override void OnInitialize()
        {
            // This runs before base.OnInitialize, so the moved sound is already under the sounds
            // scene when base initialization runs.
            RegisterAdditionalSounds(GameEnvironment.Sounds, GameEnvironment.RootScene, AnticipationSound);
            base.OnInitialize();
        }

        private void RegisterAdditionalSounds(SceneObject soundScene, SceneObject additionalSoundsContainer, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                var soundByName = GetSoundByName(additionalSoundsContainer, soundName);
                if (null != soundByName)
                {
                    // The sound is detached from its current parent first so that it can be
                    // re-added under the sounds scene.
                    soundByName.ExtractedFromParent();
                    soundScene.AddChild(soundByName);
                }
            }
        }

        private void DeleteAdditionalSounds(SceneObject soundScene, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                var soundByName = GetSoundByName(soundScene, soundName);
                if (null != soundByName)
                {
                    soundByName.ExtractedFromParent();
                    soundByName.Dispose();
                }
            }
        }

        protected override SoundPlayerSceneObject GetSpeedUpSound(SceneObject soundScene)
        {
            return GetSoundByName(soundScene, AnticipationSound);
        }

        protected override void OnDispose()
        {
            DeleteAdditionalSounds(GameEnvironment.Sounds, AnticipationSound);
            base.OnDispose();
        }
    }
}
