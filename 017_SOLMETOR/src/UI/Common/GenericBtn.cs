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
    /// Binds a standalone button scene whose background and name text are found inside the button,
    /// routes its click to GenericCommand, and exposes the name value through a model keyed by a
    /// fixed brace-wrapped string. Besides the usual up event, it can send an up2 event to the same
    /// state machine.
    /// </summary>
    [SceneResource("UI/Common/sceneGenericBtn.object", ScreenConstructor.UpdateUI)]
    public class GenericBtn : UIControl
    {
        private Button _genericBtn;
        public System.Action GenericCommand;
        private NinePatchSceneObject _btnBg;
        private BitmapTextSceneObject _nameBtnText;
        public GenericBtnModel DataModel;
        public GenericBtn(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _genericBtn = _sceneObject.FindById<Button>("GenericBtn");
            // The lambda checks GenericCommand on each click, so assigning it after initialization
            // takes effect and leaving it null makes clicks do nothing.
            _genericBtn.Clicked += () => { if (GenericCommand != null) GenericCommand(); };
            _btnBg = _genericBtn.FindById<NinePatchSceneObject>("BtnBg");
            // Both inner lookups start at the button, so _genericBtn must be assigned first.
            _nameBtnText = _genericBtn.FindById<BitmapTextSceneObject>("NameBtnText");

            DataModel = new GenericBtnModel(this);
            base.InitializeComponents ();
        }
        public void GenericBtn_Up()
        {
            _genericBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// Uses the same state machine as GenericBtn_Up, but with the event name up2; the two
        /// differ only in that string.
        /// </summary>
        public void GenericBtn_Up2()
        {
            _genericBtn.StateMachine.SendEvent(new ParamEvent<string>("up2"));
        }

        
        public class GenericBtnModel : Model
        {            
            public GenericBtnModel(GenericBtn sceneObject) : base(sceneObject)
            {
            }
            /// <summary>
            /// The property has no backing field; every read and write goes to the base Model under
            /// NameBtnKey.
            /// </summary>
            public string NameBtn
            {
                get { return Get(NameBtnKey); }
                set { Set(NameBtnKey, value); }
            }
            
            static private readonly string NameBtnKey ="{NameBtn}";
        }
    }
}
