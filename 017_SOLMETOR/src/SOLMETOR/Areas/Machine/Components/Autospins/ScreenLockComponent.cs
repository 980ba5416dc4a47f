/*
 * Keeps the device screen on while autospins or free spins run, if the player's screen-lock
 * setting is enabled, and releases it when they end or the component is disposed. Slot-state
 * events set the flag at each start and stop, and a changed setting takes effect at once only
 * while autospins are active.
 */
using Evtero;
using BRITEVEX.Machines.Slots;
using Evtero.Components;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.Machine.Components.Autospins
{
    class ScreenLockComponent : SlotComponentBase
    {
        private readonly Game _game;
        private readonly GamerSettings _settings;

        public ScreenLockComponent(Game game, GamerSettings settings)
        {
            _game = game;
            _settings = settings;
        }

        protected override void OnStart()
        {
            GameEnvironment.SlotState.StartAutospins += OnStartAutospins;
            GameEnvironment.SlotState.StopAutospins += OnStopAutospins;

            GameEnvironment.SlotState.StartFreeSpins += OnStartFreeSpins;
            GameEnvironment.SlotState.BeforeStopFreeSpins += OnStopFreeSpins;

            _settings.ScreenLockDuringAutospin.ValueChanged += ScreenLockValueChanged;
        }

        private void OnStopFreeSpins(SpinResponseEx obj)
        {
            _game.Platform.GameView.KeepScreenOn = false;
        }
        
        private void OnStartFreeSpins(SpinResponseEx obj)
        {
            _game.Platform.GameView.KeepScreenOn = _settings.ScreenLockDuringAutospin.Value;
        }

        /// <summary>
        /// Only the setting handler is detached here; the slot-state handlers attached in OnStart
        /// stay attached.
        /// </summary>
        protected override void OnStop()
        {
            _settings.ScreenLockDuringAutospin.ValueChanged -= ScreenLockValueChanged;
        }

        protected override void OnDispose()
        {
            _game.Platform.GameView.KeepScreenOn = false;
        }

        private void OnStartAutospins()
        {
            _game.Platform.GameView.KeepScreenOn = _settings.ScreenLockDuringAutospin.Value;
        }

        private void OnStopAutospins()
        {
            _game.Platform.GameView.KeepScreenOn = false;
        }
        
        /// <summary>
        /// Free spins are not checked, so changing the setting during free spins alone has no
        /// effect until the next start event.
        /// </summary>
        private void ScreenLockValueChanged(bool flag)
        {
            if (GameEnvironment.SlotState.IsAutospins)
                _game.Platform.GameView.KeepScreenOn = flag;
        }
    }
}
