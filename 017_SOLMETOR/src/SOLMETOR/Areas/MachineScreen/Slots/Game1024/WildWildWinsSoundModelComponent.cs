/*
 * Supplies WildWildWinsSoundModel with its respin sounds, found by name in the root scene, and
 * builds the win sound list. RespinWinloop becomes the respin start loop and RespinWinloopEnd the
 * respin reel-stop sound.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    public class WildWildWinsSoundModelComponent : ReelSoundModelComponent
    {
        private const string RespinWinLoopSound = "RespinWinloop";
        private const string RespinWinLoopEndSound = "RespinWinloopEnd";
        private const string HighThresholdWinSound = "HighThresholdWin";

        #region Overrides of ReelSoundModelComponent

        protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            SoundPlayerSceneObject respinLoopSound = GetSoundByName(GameEnvironment.RootScene, RespinWinLoopSound);
            SoundPlayerSceneObject respinStopSound = GetSoundByName(GameEnvironment.RootScene, RespinWinLoopEndSound);

            return new WildWildWinsSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, respinLoopSound, respinStopSound, _reelStateProvider, CreateWinSoundConfig());
        }

        protected override SoundPlayerSceneObject[] GetWinSounds(SceneObject soundScene, int extraCount)
        {
            var expressionContext = GameEnvironment.RootScene;
            var winSound = GetSoundByName(soundScene, "general_win");

            // The list starts with "general_win" from soundScene, then makes extraCount more
            // lookups. Any sound that is not found is left out, so the array can be shorter than
            // extraCount + 1.
            var result = new System.Collections.Generic.List<SoundPlayerSceneObject>();

            if (winSound != null)
                result.Add(winSound);

            for (int i = 0; i < extraCount; i++)
            {
                // Indexes 0 and 1 read "general_win0" and "general_win1" from soundScene; from
                // index 2 on, every lookup is HighThresholdWin in the root scene, so extraCount 4
                // can yield HighThresholdWin twice.
                var soundName = i < 2 ? "general_win" + i : HighThresholdWinSound;
                var scene = i < 2 ? soundScene : expressionContext;

                var sound = GetSoundByName(scene, soundName);
                if (sound != null)
                    result.Add(sound);
            }

            return result.ToArray();
        }
        #endregion
    }
}
