/*
 * Shows a payment outcome page with a title, a multi-line message and one button that closes the
 * popup. AsSuccess and AsMediumOops pick the page by sending an event to the Pages state machine.
 * They then fill the shared texts and return the popup, so a caller can chain the call.
 */
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using Evtero.Events;
using Evtero.Ext;


namespace BRITEVEX.Shared.Payments.View
{
    [SceneResource("Popups/scenePaymentResultPopup@.object")]
    public class PaymentResultPopup : Popup<Unit>
    {
        private SceneObject _pages;
        private TextRendererSceneObject _line1;
        private TextRendererSceneObject _line2;
        private MultilineTextRendererSceneObject _multiline;
        private Button _oktBtn;
        private TextRendererSceneObject _btnName;

        public PaymentResultPopup(SceneObject rootSceneObject,IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
            _oktBtn.Clicked += ()=>
            {
                DoClose(default(Unit));
            };
        }

        /// <summary>
        /// Left empty, so the back button does not close this popup; only the OK button does.
        /// </summary>
        protected override void OnBackButton()
        {
            
        }

        /// <summary>
        /// Uses the Oops2 page; the texts are set after the page event.
        /// </summary>
        public PaymentResultPopup AsMediumOops(string title, string message, string button)
        {
            Pages_Oops2();
            _line1.Text = title;
            _multiline.Text = message;
            _btnName.Text = button;
            return this;
        }

        public PaymentResultPopup AsSuccess(string title, string message, string button)
        {
            Pages_Success1();
            _line1.Text = title;
            _multiline.Text = message;
            _btnName.Text = button;
            return this;
        }

        public void Pages_Success1()
        {
            _pages.StateMachine.SendEvent(new ParamEvent<string>("Success1"));
        }
        public void Pages_Oops2()
        {
            _pages.StateMachine.SendEvent(new ParamEvent<string>("Oops2"));
        }
        public void Pages_Oops3()
        {
            _pages.StateMachine.SendEvent(new ParamEvent<string>("Oops3"));
        }
        public void Pages_Oops1()
        {
            _pages.StateMachine.SendEvent(new ParamEvent<string>("Oops1"));
        }

        /// <summary>
        /// All texts and the OK button are searched inside Pages, so AsSuccess and AsMediumOops
        /// write to the same objects whichever page is shown.
        /// </summary>
        protected override void InitializeComponents()
        {
            _pages = _sceneObject.FindById<SceneObject>("Pages");
            _line1 = _pages.FindById<TextRendererSceneObject>("Line1");
            _line2 = _pages.FindById<TextRendererSceneObject>("Line2");
            _multiline = _pages.FindById<MultilineTextRendererSceneObject>("Multiline");
            _oktBtn = _pages.FindById<Button>("OktBtn");
            _btnName = _oktBtn.FindById<TextRendererSceneObject>("BtnName");
            base.InitializeComponents();
        }
    }
}
