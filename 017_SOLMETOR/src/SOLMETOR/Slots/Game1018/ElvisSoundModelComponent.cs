/*
 * Builds the reel sound model from extra sound players kept in a separate scene. Load builds that
 * container scene. OnInitialize moves the named players from it into GameEnvironment.Sounds before
 * base initialization runs, and OnDispose extracts and disposes them again. The model uses
 * ReelSpinLoop as the spin sound, BonusHit0 and BonusHit1 as anticipators and Anticipation as the
 * speed-up sound.
 */
using Evtero.Scene.V2;
using SF.Common.Utils;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Core;
using ReelsEngine;
using BRITEVEX.Machines.Resources;
using BRITEVEX.Shared;

namespace SOLMETOR.Slots.Game1018 {
    internal class ElvisSoundModelComponent:ReelSoundModelComponent {
        public const string AddReelSpinsSound = "ReelSpinLoop";
        public const string BonusHitSound = "BonusHit";
        public const string AnticipationSound = "Anticipation";

        /// <summary>
        /// Resource id of the scene holding the extra sound players; built in Load and fetched in
        /// OnInitialize.
        /// </summary>
        public const string AddSoundsContainer = "sceneSoundGame.object";
        private readonly UIFactory _uiFactory;
        public ElvisSoundModelComponent(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        protected override void OnInitialize() {
            // The sounds are moved into GameEnvironment.Sounds before base initialization, so they
            // are already in that scene when the base lookups by name run.
            RegisterAdditionalSounds(GameEnvironment.Sounds, ((IResourceProvider)ResourceManager).Get<SceneObject>(AddSoundsContainer),
                AddReelSpinsSound, "BonusHit0", "BonusHit1", "BonusHit2", AnticipationSound);
            base.OnInitialize();
        }

        protected override void OnDispose() {
            DeleteAdditionalSounds(GameEnvironment.Sounds, AddReelSpinsSound, "BonusHit0", "BonusHit1", "BonusHit2", AnticipationSound);
            base.OnDispose();
        }

        /// <summary>
        /// Names not found in the container are skipped. Each found player is detached from the
        /// container and added as a child of soundScene.
        /// </summary>
        private void RegisterAdditionalSounds(SceneObject soundScene, SceneObject additionalSoundsContainer, params string[] soundNames) {
            foreach (var soundName in soundNames) {
                var soundPlayerSceneObject = GetSoundByName(additionalSoundsContainer, soundName);
                if (soundPlayerSceneObject != null) {
                    soundPlayerSceneObject.ExtractedFromParent();
                    soundScene.AddChild(soundPlayerSceneObject);
                }
            }
        }

        /// <summary>
        /// Searches soundScene, where RegisterAdditionalSounds placed the players; names not found
        /// are skipped. Each found player is detached and then disposed.
        /// </summary>
        private void DeleteAdditionalSounds(SceneObject soundScene, params string[] soundNames)
        {
            foreach (var soundName in soundNames)
            {
                var soundPlayerSceneObject = GetSoundByName(soundScene, soundName);
                if (soundPlayerSceneObject != null)
                {
                    soundPlayerSceneObject.ExtractedFromParent();
                    soundPlayerSceneObject.Dispose();
                }
            }
        }

        /// <summary>
        /// Only indexes 0 and 1 are looked up, giving BonusHit0 and BonusHit1.
        /// </summary>
        protected override SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            const int count = 2;
            var result = new SoundPlayerSceneObject[count];
            for (var i = 0; i < count; i++)
            {
                result[i] = soundScene.FindById<SoundPlayerSceneObject>($"BonusHit{i}");
            }
            return result;
        }

        protected override IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            // The spinSoundName argument is ignored; the spin sound is always ReelSpinLoop.
            return base.CreateSoundModel(soundScene, AddReelSpinsSound);
        }

        public override void Load(IResourceBuilder resourceBuilder) {
            base.Load(resourceBuilder);
            // Builds the container resource after the base resources, so the Get in OnInitialize
            // can find it.
            resourceBuilder.Build<SceneObject>(AddSoundsContainer);
        }



        protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound,
            SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
        {
            // Wraps the sounds in ElvisSoundModel, adding the inherited reel state provider and a
            // new win-sound config.
            return new ElvisSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig());
        }

        protected override SoundPlayerSceneObject GetSpeedUpSound(SceneObject soundScene) {
           // The speed-up sound is the registered Anticipation player.
           return GetSoundByName(soundScene, AnticipationSound);
       }
    }
}
