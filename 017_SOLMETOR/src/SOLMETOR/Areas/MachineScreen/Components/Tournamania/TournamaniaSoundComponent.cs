/*
 * Plays the tournament's five-second countdown sound on request from the tournament panel view,
 * and sets its volume from that view. OnStart subscribes to both view events, looks up the sound
 * by id and watches the canvas's active flag. Whenever the canvas becomes inactive, it is switched
 * straight back on. OnStop removes all three subscriptions.
 */
using JetBrains.Annotations;
using Evtero;
using Evtero.Scene.V2;
using BRITEVEX.Machines.Tournamania.Controllers;

namespace SOLMETOR.Areas.MachineScreen.Components.Tournamania
{
    [UsedImplicitly]
    public class TournamaniaSoundComponent : Areas.Machine.SlotComponentBase
    {
        readonly ITournamaniaPanelView _tournamaniaPanelView;
        StreamingSceneObject _countdownSound;

        public TournamaniaSoundComponent(ITournamaniaPanelView tournamaniaPanelView)
        {
            _tournamaniaPanelView = tournamaniaPanelView;
        }

        protected override void OnStart()
        {
            _tournamaniaPanelView.PlayCountdownSound += PlayContdownSound;
            _tournamaniaPanelView.OnChangeCountdownSoundVolume += ChangeSoundVolume;
            _countdownSound = GameEnvironment.Sounds.FindById<StreamingSceneObject>("tournament_5_sec_countdown");
            Canvas.ActiveChanged += OnActiveChanged;
        }

        void OnActiveChanged(Evtero.Components.GameComponent gc)
        {
            if (!Canvas.Active)
            {
                // The handler is detached while reactivating so that its own change to Active does
                // not call it again.
                Canvas.ActiveChanged -= OnActiveChanged;
                Canvas.Active = true;
                Canvas.ActiveChanged += OnActiveChanged;
            }
        }

        void PlayContdownSound()
        {
            // Stopping first makes a repeated request start the sound again rather than overlap
            // it.
            _countdownSound.Stop();
            _countdownSound.Play();
        }

        protected override void OnStop()
        {
            Canvas.ActiveChanged -= OnActiveChanged;
            _tournamaniaPanelView.PlayCountdownSound -= PlayContdownSound;
            _tournamaniaPanelView.OnChangeCountdownSoundVolume -= ChangeSoundVolume;
        }

        public void ChangeSoundVolume(float volume)
        {
            _countdownSound.SoundModel.Volume = volume;
        }
    }
}
