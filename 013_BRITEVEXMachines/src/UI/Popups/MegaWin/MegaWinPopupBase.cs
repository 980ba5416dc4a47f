/*
 * Base for win popups that show an amount and close through an animated hide. ClosePopup stores
 * the result and sends HideElement to the content container's state machine. When the HideElement
 * state's enter action reports Done, the handler registered in the constructor calls DoClose with
 * the stored result. OnShow installs a touch filter on the navigator root, and both a touch
 * outside its allowed areas and the back button close with MegaWinResult.Close. Dispose removes
 * the filter and unloads the content manager.
 */
using Evtero;
using Evtero.Actions;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Machines.UI.Popups.MegaWin
{
    public abstract class MegaWinPopupBase : Popup<MegaWinResult>
    {
        private readonly Navigator _navigator;
        private RectangularTouchFilter _touchFilter;
        private SceneObject _contentContainer;
        private TextRendererSceneObject _winAmountTxt;
        private MegaWinResult _result;

        protected MegaWinPopupBase(
            SceneObject rootSceneObject, Navigator navigator,
            IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            _navigator = navigator;

            // Registered once, so every entry into HideElement ends in DoClose with whatever
            // _result was stored last.
            var hideElement = _contentContainer.StateMachine.FindStateById("HideElement");
            hideElement.EnterAction.Done += () =>
            {
                DoClose(_result);
            };
        }

        protected override void InitializeComponents()
        {
            _contentContainer = _sceneObject.FindById<SceneObject>("ContentContainer");
            _winAmountTxt = _contentContainer.FindById<TextRendererSceneObject>("WinAmountTxt");
            base.InitializeComponents();
        }

        public virtual void SetWinAmount(double value)
        {
            _winAmountTxt.Text = value.ToCommaSeparatedString();
        }

        public override void OnShow()
        {
            AddTouchHook();
        }

        protected virtual void ClosePopup(MegaWinResult result)
        {
            // The result must be stored before the event is sent, because DoClose reads it only
            // when the hide state's enter action completes.
            _result = result;
            _contentContainer.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
        }

        private void RemoveTouchHook()
        {
            _navigator.Root.EventFilters.Remove(_touchFilter);
        }

        protected override void OnBackButton()
        {
            ClosePopup(MegaWinResult.Close);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveTouchHook();
                ContentManager.UnLoad();
            }

            base.Dispose(disposing);
        }

        private void AddTouchHook()
        {
            // A new filter is created on each OnShow, and subclasses choose its kind by overriding
            // CreateTouchFilter.
            _touchFilter = CreateTouchFilter();
            _touchFilter.TouchOutsideAllowedAreas += () => { ClosePopup(MegaWinResult.Close); };
            _navigator.Root.EventFilters.Add(_touchFilter);
        }
        protected virtual RectangularTouchFilter CreateTouchFilter()
        {
            return new RectangularTouchFilter();
        }
    }
}
