/*
 * Game1009 makes two changes. In its bonus, the stop button disables both the bonus spin and stop
 * buttons and then publishes BonusStopClicked. A sound component listens to spin responses and
 * reel stops: it mutes the "icon_2" sound on every stop, plays the wild sound once per spin
 * response when a stopped reel shows the first wild icon, and sends a "bonus" event to the sound
 * state machine for every stopped reel showing the first bonus icon. OnInitialize must run before
 * OnStart, because the handlers use the scene objects found there.
 */
using System;
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Events;
using Evtero.Scene.V2;
using ReelsEngine;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using SOLMETOR.Areas.MachineScreen.Slots.Game1004;
using SOLMETOR.UI;
using SF.Common;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.Machine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1009 {
    class SugarScullsBottomPanelComponent : HeistBottomPanelComponent
    {
        public SugarScullsBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings, GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, Navigator navigator, NavigationStack navigationStack) : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack) {}

        /// <summary>
        /// Both buttons are disabled before the event is published, and the base handler is not
        /// called.
        /// </summary>
        protected override void BonusStopButtonClicked(IButtonControl obj) {
            BonusSpinButton.Disable();
            _stopButton.Disable();
            _eventAggregator.BonusStopClicked.OnNext(Unit.Nothing);
        }
    }

    class WildSoundComponent : SlotComponentBase {
        protected SpinResponseEx _currentResponse;
        private IReelStateProvider _reelStateProvider;
        private SceneObject _sound;
        /// <summary>
        /// A once-per-response latch for the wild sound. It is set when the wild plays and cleared
        /// by each new spin response.
        /// </summary>
        private bool _isPlayed;
        private SoundPlayerSceneObject _wild;

        protected override void OnInitialize() {
            _sound = GameEnvironment.RootScene.FindById<SceneObject>("Sound");
            _wild = GameEnvironment.RootScene.FindById<SceneObject>("Wild").FindByType<SoundPlayerSceneObject>()[0];
            _reelStateProvider = new DefaultReelStateProvider(GameEnvironment.GameStateMachine);
        }

        /// <summary>
        /// This runs for each stopped reel. The stopped reel's visible column is searched for only
        /// the first configured wild and the first configured bonus icon. For example, if the
        /// column is [4,7,3] and WildIcons[0] is 7, the wild plays, and later reels do not replay
        /// it until a new response arrives. The bonus event has no latch, so it fires for every
        /// matching reel.
        /// </summary>
        void PlayStopSound(int reel) {
            // The volume is set back to 0 on every reel stop, whether or not a wild or bonus is
            // present.
            GameEnvironment.Sounds.FindById<StreamingSceneObject>("icon_2").StreamingPlayer.Volume = 0;
            if (!_isPlayed && _sound != null && _currentResponse != null && Params.WildIcons.Count > 0 && _currentResponse.ViewReels[reel].IndexOf(Params.WildIcons[0]) != -1) {
                _isPlayed = true;
                _wild.Player.Play();
            }
            if (_sound != null && _currentResponse != null && Params.BonusIcons.Count > 0 && _currentResponse.ViewReels[reel].IndexOf(Params.BonusIcons[0]) != -1) {
                _sound.StateMachine.SendEvent(new ParamEvent<string>("bonus"));
            }
        }

        protected override void OnStart() {
            // Both subscriptions are removed in OnStop with the same handlers, so start and stop
            // must stay paired.
            _reelStateProvider.SpinResponse += ReelStateProviderOnSpinResponse;
            GameEnvironment.ReelEngine.ReelStoped += PlayStopSound;
        }

        protected override void OnStop() {
            _reelStateProvider.SpinResponse -= ReelStateProviderOnSpinResponse;
            GameEnvironment.ReelEngine.ReelStoped -= PlayStopSound;
        }
        /// <summary>
        /// The first argument becomes the current response and the second is ignored. Resetting the
        /// latch here re-arms the wild sound for the new spin.
        /// </summary>
        private void ReelStateProviderOnSpinResponse(SpinResponseEx spinResponseEx, SpinResponseEx responseEx) {
            _isPlayed = false;
            _currentResponse = spinResponseEx;
        }
    }

}
