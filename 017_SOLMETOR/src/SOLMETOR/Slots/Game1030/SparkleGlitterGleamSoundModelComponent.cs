/*
 * Builds this slot's reel sound model and brings in extra sounds that live in a separate scene
 * container. Load builds that container, and OnInitialize moves three named sounds out of it into
 * the game's sound scene before base initialization runs. OnDispose detaches and disposes the same
 * three sounds before base disposal. The overrides then pick sounds from the sound scene: the
 * bonus-hit sound becomes the single anticipator and the anticipation sound the speed-up sound.
 * GetSoundModelInstance wraps all of them in a SparkleGlitterGleamSoundModel.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using SF.Common.Utils;
using BRITEVEX.Machines.Resources;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;

namespace SOLMETOR.Slots.Game1030
{
    class SparkleGlitterGleamSoundModelComponent : ReelSoundModelComponent
    {
        private readonly UIFactory _uiFactory;
        /// <summary>
        /// Ids of the moved sounds; the bonus-hit id is always used with "0" appended, giving
        /// "BonusHit0".
        /// </summary>
        public const string AddReelSpinsSound = "ReelSpinLoop";
        public const string BonusHitSound = "BonusHit";
        public const string AnticipationSound = "Anticipation";
        /// <summary>
        /// Resource name of the scene that holds the extra sounds.
        /// </summary>
        public const string AddSoundsContainer = "sceneSoundGame.object";

        public SparkleGlitterGleamSoundModelComponent(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        protected override void OnInitialize()
        {
            // Runs before base.OnInitialize, so the moved sounds are already children of
            // GameEnvironment.Sounds when base setup runs.
            RegisterAdditionalSounds(GameEnvironment.Sounds,
                ResourceManager.Get<SceneObject>(AddSoundsContainer),
                AddReelSpinsSound,
                string.Format("{0}0", BonusHitSound),
                AnticipationSound);

            base.OnInitialize();
        }

        protected override void OnDispose()
        {
            DeleteAdditionalSounds(GameEnvironment.Sounds,
                AddReelSpinsSound,
                string.Format("{0}0", BonusHitSound),
                AnticipationSound);
            base.OnDispose();
        }

        /// <summary>
        /// Each name found in the container is detached from it and re-parented under soundScene.
        /// Names that are not found are skipped, so a partly filled container moves only what it
        /// has.
        /// </summary>
        private void RegisterAdditionalSounds(SceneObject soundScene, SceneObject additionalSoundsContainer, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                var sound = GetSoundByName(additionalSoundsContainer, soundName);
                if (sound != null)
                {
                    sound.ExtractedFromParent();
                    soundScene.AddChild(sound);
                }
            }
        }

        /// <summary>
        /// Looks the names up in the sound scene itself, so only sounds that were moved there get
        /// detached and disposed; missing names are skipped.
        /// </summary>
        private void DeleteAdditionalSounds(SceneObject soundScene, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                var sound = GetSoundByName(soundScene, soundName);
                if (sound != null)
                {
                    sound.ExtractedFromParent();
                    sound.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a one-element array holding the sound with id "BonusHit0", the same sound that
        /// OnInitialize moves in.
        /// </summary>
        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            var reels = 1;
            var anticipatorSounds = new SoundPlayerSceneObject[reels];

            for (var i = 0; i < reels; i++)
            {
                anticipatorSounds[i] =
                    soundScene.FindById<SoundPlayerSceneObject>(string.Format("BonusHit{0}", i));
            }

            return anticipatorSounds;
        }

        public override void Load(IResourceBuilder resourceBuilder)
        {
            base.Load(resourceBuilder);

            // Adds the extra sound container to the resources built for this component;
            // OnInitialize later fetches it by the same name.
            resourceBuilder.Build<SceneObject>(AddSoundsContainer);
        }

        protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop,
            SoundPlayerSceneObject spinSound,
            SoundPlayerSceneObject[] win,
            SoundPlayerSceneObject[] anticipatorsSound,
            SoundPlayerSceneObject soundWrap,
            SoundPlayerSceneObject bonus)
        {
            // The soundWrap argument is passed in the speedUp position of the model's constructor,
            // and the win sound config is created fresh for each model.
            return new SparkleGlitterGleamSoundModel(
                reelStop,
                spinSound,
                win,
                anticipatorsSound,
                soundWrap,
                bonus,
                _reelStateProvider,
                CreateWinSoundConfig());

        }

        /// <summary>
        /// The speed-up sound is the "Anticipation" sound that was moved into the sound scene.
        /// </summary>
        protected override SoundPlayerSceneObject GetSpeedUpSound(SceneObject soundScene)
        {
            return GetSoundByName(soundScene, AnticipationSound);
        }
    }
}
