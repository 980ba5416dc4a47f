/*
 * Assembles this game's reel sound model from named sound objects. Per-reel stop sounds and the
 * spin sound come from the sound scene, while the anticipation and bonus-trigger sounds come from
 * the root scene. All of them, with the reel state provider and the win sound configuration, go to
 * SOLMETORReelSoundModel.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1012
{
    public class WheelsOfWuXingSoundModelComponents : ReelSoundModelComponent
    {
        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            var reelSpinStopSounds = GetReelStopSounds(soundScene,
                GameEnvironment.ReelConfig.ReelCount,
                "reel_stop");

            var spinSound = GetSoundByName(soundScene, spinSoundName);
            var winSounds = GetWinSounds(soundScene, 5);
            var anticipatorSounds = GetAnticipatorSounds(GameEnvironment.RootScene);
            var speedUpSound = GetSpeedUpSound(soundScene);
            var bonusTriggerSound = GetSoundByName(GameEnvironment.RootScene, "BonusTrigger1");
            return new SOLMETORReelSoundModel(
                reelSpinStopSounds,
                spinSound,
                winSounds,
                anticipatorSounds,
                speedUpSound,
                bonusTriggerSound,
                _reelStateProvider,
                CreateWinSoundConfig());
        }

        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            const int c_count = 3;
            var result = new SoundPlayerSceneObject[c_count];
            for (var i = 0; i < c_count; i++)
            {
                // All three anticipator slots hold the same "BonusTrigger0" object, so every
                // anticipation level plays one sound. The lookup uses the scene passed in, which
                // CreateSoundModel supplies as the root scene.
                result[i] = soundScene.FindById<SoundPlayerSceneObject>("BonusTrigger0");
            }
            return result;
        }
    }
}
