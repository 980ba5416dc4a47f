/*
 * Shows the piggy-bank info popup. The constructor wires the close button through
 * HandleCloseButton and makes the OK button close with Unit.Nothing. WithAmount writes the amount
 * into the title and returns the popup for chaining, and the BottomInfo methods switch the bottom
 * panel between its SR, TR Social and default states by sending named events.
 */
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;

namespace BRITEVEX.Shared.PiggyBank.View
{
    [SceneResource("Popups/PiggyBank/scenePiggyBankPopup@.object", ScreenConstructor.Size1920x1080)]
    public class PiggyBankInfoPopup : Popup<Unit>
    {
        private SceneObject _bottomInfo;
        
        private TextRendererSceneObject _titleTxt;
        private Button _closeBtn;
        private Button _okBtn;

        private TextRendererSceneObject _infoTxt;

        public PiggyBankInfoPopup(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            // Both buttons are assigned only in InitializeComponents, so they must already be set
            // by the time the base constructor returns.
            HandleCloseButton(_closeBtn);

            _okBtn.Clicked += () => DoClose(Unit.Nothing);
        }

        public PiggyBankInfoPopup WithAmount(double amount)
        {
            // The title shows just the formatted amount, with no label.
            _titleTxt.Text = amount.ToCommaSeparatedString();

            return this;
        }

        public void BottomInfo_ShowSR()
        {
            _bottomInfo.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowSR"));
        }

        public void BottomInfo_ShowTrs()
        {
            _bottomInfo.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowTrs"));
        }

        public void BottomInfo_ShowDefault()
        {
            _bottomInfo.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowDefault"));
        }

        protected override void InitializeComponents()
        {
            _bottomInfo = _sceneObject.FindById<SceneObject>("BottomInfo");
            
            _titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");

            _infoTxt = _bottomInfo.FindById<TextRendererSceneObject>("InfoTxt");

            base.InitializeComponents();
        }

        public void ApplyTotalRewardsSocialView()
        {
            // The state is switched first, then the info text inside the bottom panel is
            // overwritten with the TR Social message.
            BottomInfo_ShowTrs();
            _infoTxt.Text = "The higher your TR Social status, the more Coins you start with!";
        }
    }
}
