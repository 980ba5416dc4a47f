/*
 * Builds the reel sound model from the scene's sound nodes, plays looping background music while
 * the component runs, and plays a win sound for spins with winning lines. OnInitialize gathers
 * reel-stop, spin, win, anticipation, speed-up and bonus sounds by id. It wraps them, with a reel
 * state provider and a win sound config, in the machine's reel sound model and stores that one
 * model as both the regular and free-spin model. OnStart and OnStop start and stop the background
 * loop and attach and detach the pause handler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Scene;
using ReelsEngine;
using BRITEVEX.Machines.Networking.Model;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ReelSoundModelComponent : SlotComponentBase, IEventHandler
    {
        protected IReelStateProvider _reelStateProvider;
        private SceneObject _reelBgObject;
        private SoundPlayerSceneObject _background;

        protected const int WinSoundCount = 5;
        public const string ReelSpinsSound = "reel_spin_background";

        protected override void OnInitialize()
        {
            // The provider must exist before the sound model is built, because the model
            // subscribes to its spin responses in its constructor.
            _reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);

            GameEnvironment.RegularSpinSoundModel = CreateRegularSpinSoundModel(GameEnvironment.Sounds);
            // Free spins reuse the regular model, so CreateFreeSpinSoundModel is not called here.
            GameEnvironment.FreeSpinSoundModel = GameEnvironment.RegularSpinSoundModel;
        }

        protected virtual IReelSoundModel CreateSoundModel(SceneObject soundScene, string spinSoundName)
        {
            // The base GetReelStopSounds ignores the reel count and returns at most one sound; an
            // override may use the count.
            var reelStop = GetReelStopSounds(soundScene, GameEnvironment.ReelConfig.ReelCount, "reel_stop");
            var spinSound = GetSoundByName(soundScene, spinSoundName);
            var win = GetWinSounds(soundScene, WinSoundCount);
            var anticipatorSound = GetAnticipatorSounds(soundScene);
            var soundWrap = GetSpeedUpSound(soundScene);
            var bonusSound = GetSoundByName(soundScene, "icon_2");

            return GetSoundModelInstance(reelStop, spinSound, win, anticipatorSound, soundWrap, bonusSound);
        }

        protected virtual IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus = null)
        {
            return new SOLMETORReelSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig());
        }

        protected virtual IWinSoundConfig CreateWinSoundConfig()
        {
            return new DefaultWinSoundConfig();
        }

        protected virtual IReelSoundModel CreateRegularSpinSoundModel(SceneObject soundScene)
        {
            return CreateSoundModel(soundScene, ReelSpinsSound);
        }

        protected virtual IReelSoundModel CreateFreeSpinSoundModel(SceneObject soundScene)
        {
            return CreateSoundModel(soundScene, ReelSpinsSound);
        }

        protected virtual SoundPlayerSceneObject[] GetReelStopSounds(SceneObject soundScene, int reelsCount, string soundName = "spin_stop")
        {
            var snd = GetSoundByName(soundScene, soundName);
            // Returns an empty array when the sound is missing, so this method never returns null.
            return snd == null ? new SoundPlayerSceneObject[0] : new List<SoundPlayerSceneObject>() { snd }.ToArray();
        }

        /// <summary>
        /// Builds a fresh tick-driven copy of a SoundSceneObject or StreamingSceneObject with the
        /// same sound name and volume, taking world parameters from the source's model. Any other
        /// player type yields null.
        /// </summary>
        protected static SoundPlayerSceneObject CloneSoundObject(SoundPlayerSceneObject o)
        {
            var soundObj = o as SoundSceneObject;

            if (soundObj != null)
            {
                var sound = new SoundSceneObject(soundObj.Game, soundObj.ContentManager, ComponentLifeMode.Tick)
                {
                    SoundName = soundObj.SoundName
                };

                sound.SoundModel.Volume = soundObj.SoundModel.Volume;
                sound.SoundModel.CalculateWorldParams(soundObj.SoundModel);

                return sound;
            }
            var soundStreaming = o as StreamingSceneObject;

            if (soundStreaming != null)
            {
                var sound = new StreamingSceneObject(soundStreaming.Game, soundStreaming.ContentManager, ComponentLifeMode.Tick)
                {
                    SoundName = soundStreaming.SoundName
                };

                sound.SoundModel.Volume = soundStreaming.SoundModel.Volume;
                sound.SoundModel.CalculateWorldParams(soundStreaming.SoundModel);

                return sound;
            }

            return null;
        }

        /// <summary>
        /// Collects general_win, then general_win0 up to general_win{extraCount-1}, skipping
        /// missing ones, so later indexes shift when a sound is absent. With WinSoundCount 5 and
        /// every sound present, the array has six entries and general_win is at index 0. The array
        /// must not be empty, since the sound model passes its first entry to its base constructor.
        /// </summary>
        protected virtual SoundPlayerSceneObject[] GetWinSounds(SceneObject soundScene, int extraCount)
        {
            var winSound = GetSoundByName(soundScene, "general_win");
            var wins = new List<SoundPlayerSceneObject>();

            if (winSound != null)
            {
                wins.Add(winSound);
            }

            for (var i = 0; i < extraCount; i++)
            {
                var soundPlayer = GetSoundByName(soundScene, string.Format("general_win{0}", i));
                if (soundPlayer != null)
                {
                    wins.Add(soundPlayer);
                }
            }

            return wins.ToArray();
        }

        /// <summary>
        /// Reads three sounds from the anticipation node; unlike GetWinSounds, a missing id leaves
        /// a null slot rather than shrinking the array.
        /// </summary>
        protected virtual SoundPlayerSceneObject[] GetAnticipatorSounds(SceneObject soundScene)
        {
            const int count = 3;
            var soundPlayer = new SoundPlayerSceneObject[count];
            var s = soundScene.FindById<SceneObject>("anticipation");


            for (var i = 0; i < count; i++)
            {
                soundPlayer[i] = s.FindById<SoundPlayerSceneObject>(string.Format("anticipation_sound_0_{0}", i));

            }

            return soundPlayer;
        }

        /// <summary>
        /// Fills exactly count slots from a format such as name_{0}, keeping nulls for missing ids
        /// so that positions match indexes.
        /// </summary>
        protected SoundPlayerSceneObject[] GetSounds(SceneObject soundScene, string soundIdFormat, int count)
        {
            var soundPlayer = new SoundPlayerSceneObject[count];
            for (var i = 0; i < soundPlayer.Length; i++)
            {
                soundPlayer[i] = GetSoundByName(soundScene, string.Format(soundIdFormat, i));
            }

            return soundPlayer;
        }

        protected virtual SoundPlayerSceneObject GetSpeedUpSound(SceneObject soundScene)
        {
            return GetSoundByName(soundScene, "anticipation_speed_up");
        }

        /// <summary>
        /// Finds the node with the given id and uses its first child if that child is a sound
        /// player, otherwise the first sound player FindByType returns under it. Returns null when
        /// the node is missing or holds no player.
        /// </summary>
        protected SoundPlayerSceneObject GetSoundByName(SceneObject soundScene, string name)
        {
            var nestedScene = soundScene.FindById<SceneObject>(name);
            var soundPlayer = nestedScene != null && nestedScene.Children.Count > 0 ? nestedScene.Children[0] as SoundPlayerSceneObject : null;
            if (soundPlayer == null && nestedScene != null)
            {
                var list = nestedScene.FindByType<SoundPlayerSceneObject>();
                if (list.Count > 0)
                {
                    soundPlayer = list[0];
                }
            }

            return soundPlayer;
        }

        protected override void OnStart()
        {
            // The reel background node is kept only so its state machine can be inspected when the
            // game pauses.
            _reelBgObject = GameEnvironment.Sounds.FindById<SceneObject>(ReelSpinsSound);
            _background = GameEnvironment.Sounds.FindById<SoundPlayerSceneObject>("background_sound");
            _background.Loop = true;
            _background.Play();

            GameEnvironment.RootScene.Game.Paused += GameOnPaused;
        }

        protected override void OnStop()
        {
            GameEnvironment.RootScene.Game.Paused -= GameOnPaused;
            _background.Stop();
        }

        private void GameOnPaused()
        {
            // Only the first active state is checked; when it is pause, the start spin sound of
            // the regular model, which is also the free-spin model, is stopped.
            if (_reelBgObject != null && _reelBgObject.StateMachine != null)
            {
                if (_reelBgObject.StateMachine.GetActiveStates()[0].Id == "pause")
                {
                    var startSpinSound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
                    if (startSpinSound != null)
                        startSpinSound.Stop();
                }
            }
        }

        public async Task HandleEvent(SpinResponseEx current, SpinResponseEx previous)
        {
            // Autospin state chooses between the free-spin and regular models; the chosen model
            // then picks the sound by its bonus flag and win rate.
            if (current.WinLines.Count > 0)
            {
                (GameEnvironment.SlotState.IsAutospins
                    ? GameEnvironment.FreeSpinSoundModel
                    : GameEnvironment.RegularSpinSoundModel).GetWinSound().Play();
            }
        }
    }
}
