/*
 * Lowers the start-spin sounds and loops the reel acceleration sound while at least one rumble
 * reel is active. It counts active reels by adding each status the rumble reel engine reports. It
 * acts only on the change from zero to one active reel and from one back to zero. When the slots
 * stop, it clears the count and restores the sounds.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using Evtero.Scene.V2;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsRegularSpinAnimationComponent : RegularSpinAnimationComponent
    {
        /// <summary>
        /// This is a running sum of statuses. For example, statuses +1, +1, -1, -1 take it through
        /// 0, 1, 2, 1, 0, and only the first +1 and the last -1 change any sound.
        /// </summary>
        private int _activeRumbleReelsCount;

        public RumbleReelsRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager) : base(eventAggregator, betManager)
        {
            _activeRumbleReelsCount = 0;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // If the engine is not a RumbleReelsReelEngine, no handlers are attached and this
            // component never changes the sounds.
            if (GameEnvironment.ReelEngine is RumbleReelsReelEngine reelEngine)
            {
                reelEngine.RumbleReelStatusChange += OnRumbleReelStatusChange; 
                reelEngine.SlotsStoped += OnSlotsStoped; 
            }
        }

        private void OnRumbleReelStatusChange(int reel, int status)
        {
            if (_activeRumbleReelsCount == 0 && status == 1)
            {
                var regularSound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
                var freeSound = GameEnvironment.FreeSpinSoundModel.GetStartSpinSound();
                regularSound.Player.Volume = 0.2f;
                freeSound.Player.Volume = 0.2f;
                
                var acceleration = GameEnvironment.RegularSpinSoundModel.GetReelAccelerationSound();
                acceleration.Loop = true;
                acceleration.Play();
            }
            else if (_activeRumbleReelsCount == 1 && status == -1)
            {
                var regularSound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
                var freeSound = GameEnvironment.FreeSpinSoundModel.GetStartSpinSound();
                var acceleration = GameEnvironment.RegularSpinSoundModel.GetReelAccelerationSound();
                acceleration.Stop();
                
                regularSound.Player.Volume = 1f;
                freeSound.Player.Volume = 1f;
            }

            // The count is updated after the checks, so they compare against its value before this
            // status.
            _activeRumbleReelsCount += status;
        }

        private void OnSlotsStoped()
        {
            // The count is reset so that a spin stopping with reels still counted does not carry
            // them into the next spin.
            _activeRumbleReelsCount = 0;
            
            var regularSound = GameEnvironment.RegularSpinSoundModel.GetStartSpinSound();
            var freeSound = GameEnvironment.FreeSpinSoundModel.GetStartSpinSound();
            var acceleration = GameEnvironment.RegularSpinSoundModel.GetReelAccelerationSound();
            acceleration.Stop();
            
            regularSound.Player.Volume = 1f;
            freeSound.Player.Volume = 1f;
        }
    }
}
