//DesigneGenerated file - do not modify

using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using SOLMETOR.Resources.Core;
using Evtero;
using XLog;
namespace UI.Common
{
    /// <summary>
    /// Binds an error popup scene with a close button, a generic button whose background and label
    /// are found inside it, a multiline text and a title. InitializeComponents wires both buttons'
    /// clicks to CloseCommand and GenericCommand. It also creates a model through which the generic
    /// button's label value, BtnName, is read and written under a fixed key. Three methods send up
    /// or dis events to the buttons' state machines.
    /// </summary>
    [SceneResource("UI/Common/sceneGeneralErrorPopup@.object", ScreenConstructor.UpdateUI)]
    public class GeneralErrorPopup : UIControl
    {
        private Button _closeBtn;
        public System.Action CloseCommand;
        private NinePatchSceneObject _titleBg;
        private Button _genericBtn;
        public System.Action GenericCommand;
        private MultilineBitmapTextSceneObject _line1Txt;
        private BitmapTextSceneObject _titleTxt;
        private NinePatchSceneObject _btnBg;
        private BitmapTextSceneObject _btnName;
        public GeneralErrorPopupModel DataModel;
        public GeneralErrorPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _genericBtn = _sceneObject.FindById<Button>("GenericBtn");
            _genericBtn.Clicked += () => { if (GenericCommand != null) GenericCommand(); };
            // The body line is a MultilineBitmapTextSceneObject, unlike the single-line title, so
            // its FindById type argument differs from the other texts.
            _line1Txt = _sceneObject.FindById<MultilineBitmapTextSceneObject>("Line1Txt");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            _btnBg = _genericBtn.FindById<NinePatchSceneObject>("BtnBg");
            // _btnName and the model's BtnName share a name, but the model reads and writes
            // through the base Model's Get and Set, not through this field.
            _btnName = _genericBtn.FindById<BitmapTextSceneObject>("BtnName");

            // Created after every lookup and just before the base call; DataModel is null until
            // then.
            DataModel = new GeneralErrorPopupModel(this);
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
        /// Sends up to the generic button; unlike the close button, it has no dis sender.
        /// </summary>
        public void GenericBtn_Up()
        {
            _genericBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public class GeneralErrorPopupModel : Model
        {            
            public GeneralErrorPopupModel(GeneralErrorPopup sceneObject) : base(sceneObject)
            {
            }
            public string BtnName
            {
                get { return Get(BtnNameKey); }
                set { Set(BtnNameKey, value); }
            }
            
            static private readonly string BtnNameKey ="{BtnName}";
        }
    }
}
