/*
 * Sets up the Rio reel sounds. On initialize, two anticipation sound players are moved from the
 * root scene into the game's sound scene before base initialization runs; on dispose they are
 * taken out again and disposed. The sound model it creates chooses the anticipation sound by index
 * alone.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using SF.Common.Utils;
using Evtero.Ext;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1050
{
    class RioSlotSoundModelComponent : ReelSoundModelComponent
    {
        /// <summary>
        /// Ids of sound players searched for first in the root scene and later in the sound scene.
        /// </summary>
        private const string AnticipationMinorSound = "SmallWaterMark";
        private const string AnticipationMajorSound = "BigWaterMark";

        protected override void OnInitialize()
        {
            // Moving the players first puts them in the sound scene before base initialization
            // runs.
            RegisterAdditionalSounds(GameEnvironment.Sounds, GameEnvironment.RootScene, AnticipationMinorSound, AnticipationMajorSound);
            base.OnInitialize();
        }

        private void RegisterAdditionalSounds(SceneObject soundScene, SceneObject additionalSoundsContainer, params string[] soundNames)
        {
            foreach (string soundName in soundNames)
            {
                // A name with no matching player is skipped.
                var soundPlayer = GetSoundByName(additionalSoundsContainer, soundName);

                if (soundPlayer != null)
                {
                    // The player is detached from its current parent before being added under the
                    // sound scene.
                    soundPlayer.ExtractedFromParent();
                    soundScene.AddChild(soundPlayer);
                }
            }
        }

        private void DeleteAdditionalSounds(SceneObject soundScene, params string[] soundNames)
        {
            foreach (string soundName in soundNames)
            {
                // Only players found in the sound scene are detached and disposed.
                var soundPlayer = GetSoundByName(soundScene, soundName);

                if (soundPlayer != null)
                {
                    soundPlayer.ExtractedFromParent();
                    soundPlayer.Dispose();
                }
            }
        }

        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            // Order matters: the model's index 0 is the minor sound and index 1 the major.
            return new[]
            {
                soundScene.FindById<SoundPlayerSceneObject>(AnticipationMinorSound),
                soundScene.FindById<SoundPlayerSceneObject>(AnticipationMajorSound),
            };
        }

        protected override ReelsEngine.IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            return new RioSlotReelSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig());
        }

        protected override void OnDispose()
        {
            DeleteAdditionalSounds(GameEnvironment.Sounds, AnticipationMinorSound, AnticipationMajorSound);
            base.OnDispose();
        }
    }

    /// <summary>
    /// Reel sound model that returns anticipation sounds from the list it was given.
    /// </summary>
    public class RioSlotReelSoundModel : SOLMETORReelSoundModel
    {
        private readonly IList<SoundPlayerSceneObject> _anticipators;

        public RioSlotReelSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig)
            : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
        {
            _anticipators = anticipators;
        }

        public override SoundPlayerSceneObject GetAnticipatorSound(int reel, int anticipator)
        {
            // The anticipator index picks the sound directly and the reel is ignored. An index at
            // or past the list length gives null, e.g. 2 with two sounds.
            return anticipator >= _anticipators.Count ? null : _anticipators[anticipator];
        }
    }
}
