/*
 * Controller that plays UI sounds requested on the app event aggregator's UISound channel.
 * OnInitialize creates the Sounds scene object and a player helper, then subscribes weakly to the
 * channel. Start adds the Sounds object to the canvas and stop removes it. Dispose releases the
 * Sounds object and the subscription.
 */
using System;
using SOLMETOR.Areas.Machine.Components;


using Evtero.Components;
using room0.Sounds;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI.Sound;
using SF.Common.Utils;
using BRITEVEX.Shared;

using BRITEVEX.Shared.Utils;


namespace SOLMETOR.UI
{


    public class UISoundController : ControllerBase, IUISound
    {
        private readonly AppEventAggregator _eventAggregator;
        private readonly UIFactory _uiFactory;
        private SoundPlayerHelper _soundHelper;
        private IDisposable _uiSoundSubsciption;
        private Sounds _sounds;

        public UISoundController(AppEventAggregator eventAggregator, UIFactory uiFactory)
        {
            _eventAggregator = eventAggregator;
            _uiFactory = uiFactory;
        }

        protected override void OnInitialize()
        {
            _sounds = _uiFactory.CreateAndInitialize<Sounds>();
            _soundHelper = new SoundPlayerHelper(_sounds);
            // The handler receives the controller as c instead of closing over this, so the lambda
            // itself keeps no reference to the controller.
            _uiSoundSubsciption = _eventAggregator.UISound.WeakSubscribe(this,
                (c, s) => c.Play(s));
        }

        public void Play(string soundName)
        {
            // Null, empty or whitespace names are ignored without reaching the player helper.
            if (string.IsNullOrWhiteSpace(soundName))
                return;
            // Requires OnInitialize to have run first; until then _soundHelper is null.
            _soundHelper.PlaySound(soundName);
        }

        protected override void OnStart()
        {
            Canvas.AddChild(_sounds);
        }

        protected override void OnStop()
        {
            Canvas.RemoveChild(_sounds);
        }

        protected override void OnDispose()
        {
            _sounds.Dispose();
            _uiSoundSubsciption.Dispose();
        }
    }
}
