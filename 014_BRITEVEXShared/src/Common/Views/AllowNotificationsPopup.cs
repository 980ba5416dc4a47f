/*
 * Shows a yes/no prompt loaded from a scene resource, with the close button hidden and the button
 * captions set to YES and NO. InitializeComponents looks up the child widgets, and the constructor
 * body then wires each button's click to close the popup with the matching YesNoPopupResult.
 * Callers can switch the content between two display modes by sending named events to the content
 * object's state machine. AsAfter4thSpecialBonus selects the second mode and returns the same
 * instance so the call can be chained.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views
{
    [SceneResource("Popups/LobbyPopups/sceneAllowNotificatoinPopup@.object", ScreenConstructor.ReflectionNew)]
    public class AllowNotificationsPopup : Popup<YesNoPopupResult>
    {
        private SceneObject _content;
        private Button _yesBtn;
        private Button _noBtn;
        private TextRendererSceneObject _title2Txt;
        private TextRendererSceneObject _title1Txt;
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _line2Txt;
        private Button _closeBtn;
        private TextRendererSceneObject _yesBtnBtnName;
        private TextRendererSceneObject _noBtnBtnName;

        public AllowNotificationsPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            // The constructor body dereferences fields that only InitializeComponents assigns, so
            // it depends on that override having run before this point. With the close button
            // hidden, Yes and No are the on-screen ways to close that are set up here.
            _closeBtn.Hidden = true;
            _yesBtnBtnName.Text = "YES";
            _noBtnBtnName.Text = "NO";
            
            _yesBtn.Clicked += () =>
            {
                DoClose(YesNoPopupResult.Yes);
            };

            _noBtn.Clicked += () =>
            {
                DoClose(YesNoPopupResult.No);
            };
        }

        /// <summary>
        /// Returns this so the mode switch can be chained straight onto the popup.
        /// </summary>
        public AllowNotificationsPopup AsAfter4thSpecialBonus()
        {
            Content_ShowSecondMode();
            return this;
        }

        public void Content_ShowFirstMode()
        {
            // The event name must match a state defined for the content object's state machine in
            // the scene.
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowFirstMode"));
        }

        public void Content_ShowSecondMode()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowSecondMode"));
        }

        protected override void InitializeComponents()
        {
            // The title, line and close-button lookups below search inside this Content object, so
            // it has to be resolved first; each button caption is found under its own button.
            _content = _sceneObject.FindById<SceneObject>("Content");
            _yesBtn = _sceneObject.FindById<Button>("YesBtn");
            _noBtn = _sceneObject.FindById<Button>("NoBtn");
            _title2Txt = _content.FindById<TextRendererSceneObject>("Title2Txt");
            _title1Txt = _content.FindById<TextRendererSceneObject>("Title1Txt");
            _line1Txt = _content.FindById<TextRendererSceneObject>("Line1Txt");
            _line2Txt = _content.FindById<TextRendererSceneObject>("Line2Txt");
            _closeBtn = _content.FindById<Button>("CloseBtn");
            
            _yesBtnBtnName = _yesBtn.FindById<TextRendererSceneObject>("BtnName");
            _noBtnBtnName = _noBtn.FindById<TextRendererSceneObject>("BtnName");
            
            base.InitializeComponents();
        }
    }
}
