/*
 * Plays a numbered win sound as reels stop with a wild icon at view position 2. Each spin response
 * stores the response and resets the counter. Each reel stop first silences that reel's
 * anticipation sound. If the reel qualifies, the sound scene receives the next numbered win event.
 * Handlers are attached on start and detached on stop.
 */
using System;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using SpinResponse = BRITEVEX.Machines.Networking.Model.SpinResponseEx;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1008 {
    internal class WildSoundComponent : SlotComponentBase {
        protected SpinResponse _currentResponse;
        private IReelStateProvider _reelStateProvider;
        private SceneObject _sound;
        private SceneObject _anticipation;
        private int _reelNumber;

        protected override void OnInitialize() {
            _sound = GameEnvironment.RootScene.FindById<SceneObject>("Sounds");
            _reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);
            // The icon_2 stream is muted once at initialization and never restored here.
            GameEnvironment.Sounds.FindById<StreamingSceneObject>("icon_2").StreamingPlayer.Volume = 0.0f;
            _anticipation = GameEnvironment.Sounds.FindById<SceneObject>("anticipation");
        }

        private void PlayStopSound(int reel) {
            _anticipation.FindById<SoundSceneObject>($"anticipation_sound_0_{reel}").SoundPlayer.Volume = 0.0f;

            // A stop before any response has arrived, or a game with no wild icons, only mutes
            // anticipation.
            if (_sound != null && _currentResponse != null &&
                Params.WildIcons.Count > 0 &&
                _currentResponse.ViewReels[reel].IndexOf(Params.WildIcons[0]) == 2) {
                // The numbering counts qualifying reels, not reel indexes. If reels 0 and 3
                // qualify, they send patriotic_win1 and then patriotic_win2.
                _sound.StateMachine.SendEvent(new ParamEvent<string>("patriotic_win" + (_reelNumber +1)));
                _reelNumber++;
            }
        }

        protected override void OnStart() {
            _reelStateProvider.SpinResponse += ReelStateProviderOnSpinResponse;
            GameEnvironment.ReelEngine.ReelStoped += PlayStopSound;
        }

        protected override void OnStop() {
            _reelStateProvider.SpinResponse -= ReelStateProviderOnSpinResponse;
            GameEnvironment.ReelEngine.ReelStoped -= PlayStopSound;
        }

        private void ReelStateProviderOnSpinResponse(SpinResponse spinResponseEx, SpinResponse responseEx) {
            // The counter restarts for each spin so numbering begins at 1 again.
            _reelNumber = 0;
            _currentResponse = spinResponseEx;
        }
    }
}
