/*
 * Connects an update-required popup whose text block can be switched between two modes.
 * InitializeComponents finds the buttons and the Mode container, then the four lines inside Mode.
 * It forwards close and OK clicks to their command delegates and creates a model holding SlotName.
 * Mode_Required0 and Mode_Required1 send "required0" or "required1" to the Mode state machine. The
 * button methods send "up" or "dis" to their buttons.
 */
#pragma warning disable

using System;
using Evtero;
using Evtero.Events;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;

namespace UI.Common
{
    using Defines = GlobalDefines;

    [SceneResource("UI/Common/sceneUpdateRequired@.object")]
    public class UpdateRequired: UIControl
    {
        /// <summary>
        /// Holds SlotName through the base Get and Set under the fixed key "{SlotName}". The key is
        /// static and shared by all instances.
        /// </summary>
        public class UpdateRequiredModel: SOLMETOR.Resources.Core.Model
        {
            public UpdateRequiredModel(UpdateRequired sceneObject): base(sceneObject)
            {
            }

            public string SlotName
            {
                get { return Get(SlotNameKey); }
                set { Set(SlotNameKey, value); }
            }

            static readonly string SlotNameKey = "{SlotName}";
        }

        Button _closeBtn;
        public System.Action CloseCommand;
        /// <summary>
        /// Parent searched for Line0 to Line3 and the target of the required0 and required1 events.
        /// </summary>
        SceneObject _mode;
        Button _okBtn;
        public System.Action OkCommand;
        NinePatchSceneObject _titleBg;
        BitmapTextSceneObject _titleTxt;
        BitmapTextSceneObject _line0;
        BitmapTextSceneObject _line1;
        BitmapTextSceneObject _line2;
        BitmapTextSceneObject _line3;
        NinePatchSceneObject _btnBg;

        public UpdateRequired(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        public UpdateRequiredModel DataModel;

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => {
                if (CloseCommand != null)
                    CloseCommand();
            };
            // Must be found before the line lookups below, because they search only inside Mode.
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _okBtn.Clicked += () => {
                // Runs only when OkCommand is non-null at click time. Otherwise the OK click does
                // nothing.
                if (OkCommand != null)
                    OkCommand();
            };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            _line0 = _mode.FindById<BitmapTextSceneObject>("Line0");
            _line1 = _mode.FindById<BitmapTextSceneObject>("Line1");
            _line2 = _mode.FindById<BitmapTextSceneObject>("Line2");
            _line3 = _mode.FindById<BitmapTextSceneObject>("Line3");
            // Looked up inside the OK button, so _okBtn has to be assigned first.
            _btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");
            // Created after every lookup, so DataModel is null until InitializeComponents has run.
            DataModel = new UpdateRequiredModel(this);

            base.InitializeComponents();
        }

        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }

        public void Mode_Required0()
        {
            // The mode methods differ only in the event name. What each mode shows is decided by
            // the Mode element's state machine, not by this code.
            _mode.StateMachine.SendEvent(new ParamEvent<string>("required0"));
        }

        public void Mode_Required1()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("required1"));
        }

        public void OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
   }
}
