/*
 * Builds the respin sound model. It passes the scene's RespinSound object in the bonus sound
 * position, so respin starts play that sound. The bonus parameter passed into this method is not
 * used.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinSoundModelComponent : ReelSoundModelComponent
    {
        protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound,
                                              SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound,
                                              SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            SoundPlayerSceneObject respinSound = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("RespinSound");
            return new WildWildRespinSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, respinSound, _reelStateProvider, CreateWinSoundConfig());
        }
    }
}
