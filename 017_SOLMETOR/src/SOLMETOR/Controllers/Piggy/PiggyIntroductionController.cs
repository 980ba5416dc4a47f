/*
 * Shows a piggy introduction popup and completes once it closes. OnInitialize builds the view and
 * copies PiggyCoinsText into it, so that property must be set before initialization. OnStart
 * awaits the popup and then completes with no value, and OnDispose releases the popup.
 */
using Ext.piggy.Popups;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Login;

namespace SOLMETOR.Controllers.Piggy
{
    class PiggyIntroductionController : ControllerWithResultBase
    {
        private readonly UIFactory _uiFactory;
        private PopupContract<Unit> _popup;

        public string PiggyCoinsText { get; set; }
        public PiggyIntroductionController(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        protected override void OnInitialize()
        {
            var piggy = _uiFactory.CreateAndInitialize<PiggyIntro>();
            _popup = new PopupContract<Unit>(piggy);

            // The view's button closes the popup, which lets the await in OnStart return.
            piggy.GreatCommand = () => _popup.DoClose(Unit.Nothing);
            piggy.DataModel.Coins = PiggyCoinsText;
        }

        protected override async void OnStart()
        {
            // Complete runs only after this await returns, so the controller's result waits on the
            // popup.
            await ViewContext.Show(_popup, StopToken);
            
            Complete(Unit.Nothing);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            _popup.Dispose();
        }
    }
}
