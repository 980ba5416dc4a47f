//DesigneGenerated file - do not modify

using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using Evtero;
using XLog;
namespace UI.Common
{
    /// <summary>
    /// Binds a popup scene with a close button, a share button, an icon slot, and a title
    /// background and text. Button clicks are exposed through the CloseCommand and ShareCommand
    /// fields. InitializeComponents resolves every element before calling the base initialization,
    /// and the three public methods send up or dis events to the buttons' state machines.
    /// </summary>
    [SceneResource("UI/Common/sceneFiveOfAKind@.object", ScreenConstructor.UpdateUI)]
    public class FiveOfAKind : UIControl
    {
        private Button _closeBtn;
        public System.Action CloseCommand;
        private SceneObject _iconPlace;
        private Button _shareBtn;
        public System.Action ShareCommand;
        private NinePatchSceneObject _titleBg;
        private BitmapTextSceneObject _titleTxt;
        private NinePatchSceneObject _btnBg;
        public FiveOfAKind(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };
            _iconPlace = _sceneObject.FindById<SceneObject>("IconPlace");
            _shareBtn = _sceneObject.FindById<Button>("ShareBtn");
            _shareBtn.Clicked += () => { if (ShareCommand != null) ShareCommand(); };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // BtnBg is searched inside the share button, so this lookup must come after _shareBtn
            // is assigned.
            _btnBg = _shareBtn.FindById<NinePatchSceneObject>("BtnBg");
            base.InitializeComponents ();
        }
        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        /// <summary>
        /// Only up exists for the share button; there is no dis sender for it.
        /// </summary>
        public void ShareBtn_Up()
        {
            _shareBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
    }
}
