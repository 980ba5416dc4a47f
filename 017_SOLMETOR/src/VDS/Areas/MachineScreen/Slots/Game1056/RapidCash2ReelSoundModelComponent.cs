/*
 * Builds the reel sound model from one sound scene. It combines reel-stop sounds sized by the
 * configured reel count, the named spin sound, five win sounds, anticipator sounds and a speed-up
 * sound into one instance.
 */
using SOLMETOR.Areas.MachineScreen.Slots.Game1002;
using Evtero.Scene.V2;
using ReelsEngine;

namespace VDS.Areas.MachineScreen.Slots.Game1056
{
    class RapidCash2ReelSoundModelComponent : RapidCashReelSoundModelComponent
    {
        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            var reelStopSounds = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var spinSound = GetSoundByName(soundScene, spinSoundName);
            var winSounds = GetWinSounds(soundScene, 5);
            var anticipatorSounds = GetAnticipatorSounds(soundScene);
            var speedUpSound = GetSpeedUpSound(soundScene);

            return GetSoundModelInstance(reelStopSounds, spinSound, winSounds, anticipatorSounds, speedUpSound);
        }
    }
}
