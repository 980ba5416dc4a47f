/*
 * Plays the welcome sound once, on whichever of the init-to-idle or init-to-bonus-recovery
 * transitions fires first, and detaches it from the tickable object when playback finishes. The
 * handlers are subscribed in OnInitialize and removed in OnDispose.
 */
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.Machine.Components
{
    public class WelcomeSoundComponent : SlotComponentBase
    {
        private SoundPlayerSceneObject _welcomeSound;
        private bool _oncePlayed;

        protected override void OnInitialize()
        {
            _welcomeSound = GetWelcomeSound();

            // Attached here and detached again by RemoveOnComplete when playback ends.
            GameEnvironment.TickableObject.AddChild(_welcomeSound);

            StateMachine.InitToIdle.Triggered += PlayWelcomeSound;
            StateMachine.InitToBonusRecovery.Triggered += PlayWelcomeSound;
            _welcomeSound.Player.PlayingFinished += RemoveOnComplete;
        }

        protected override void OnDispose()
        {
            StateMachine.InitToIdle.Triggered -= PlayWelcomeSound;
            StateMachine.InitToBonusRecovery.Triggered -= PlayWelcomeSound;
            _welcomeSound.Player.PlayingFinished -= RemoveOnComplete;

            base.OnDispose();
        }

        protected virtual StreamingSceneObject GetWelcomeSound()
        {
            return GameEnvironment.Sounds.FindById<StreamingSceneObject>("welcome_sound");
        }

        private void RemoveOnComplete()
        {
            GameEnvironment.TickableObject.RemoveChild(_welcomeSound);
        }

        private void PlayWelcomeSound(Evtero.Events.Event e)
        {
            // The flag stops the second transition, or a repeat of either one, from restarting the
            // sound.
            if (!_oncePlayed)
            {
                _welcomeSound.Player.Play();
                _oncePlayed = true;
            }
        }
    }
}
