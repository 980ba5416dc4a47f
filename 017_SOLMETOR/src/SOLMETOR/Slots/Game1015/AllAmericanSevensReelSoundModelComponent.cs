/*
 * Supplies three anticipation sounds for this game's reel sound model. They are taken from the
 * root scene, not from the scene passed in, by names numbered 1 to 3; array index 0 gets the name
 * ending in 1.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Slots.Game1015
{
    class AllAmericanSevensReelSoundModelComponent : ReelSoundModelComponent
    {
        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            const int COUNT = 3;
            var result = new SoundPlayerSceneObject[COUNT];
            for (var i = 0; i < COUNT; i++)
            {
                result[i] = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>(
                    string.Format("PatrioticWin{0}", i + 1));
            }
            return result;
        }
    }
}
