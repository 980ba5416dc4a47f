/*
 * Connects a maintenance notice that has a close button and an OK button. InitializeComponents
 * finds both, together with the title parts, by id. It forwards their clicks to CloseCommand and
 * OkCommand, skipping a delegate that is null. The remaining methods change button states by
 * sending event names to each button's state machine, with four variants for the OK button.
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

    [SceneResource("UI/Common/sceneUnderMaitenance@.object")]
    public class UnderMaitenance: UIControl
    {
        Button _closeBtn;
        public System.Action CloseCommand;
        Button _okBtn;
        public System.Action OkCommand;
        NinePatchSceneObject _titleBg;
        BitmapTextSceneObject _titleTxt;
        NinePatchSceneObject _btnBg;

        public UnderMaitenance(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => {
                if (CloseCommand != null)
                    CloseCommand();
            };
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            _okBtn.Clicked += () => {
                // OkCommand is read when the click fires, so it can be assigned after
                // InitializeComponents.
                if (OkCommand != null)
                    OkCommand();
            };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // Searches inside _okBtn, so that field must already be assigned when this line runs.
            _btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");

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

        public void OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// Differs from OkBtn_Up only in the event name "up_reload". The up_lobby and up_great
        /// methods below follow the same pattern.
        /// </summary>
        public void OkBtn_UpReload()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_reload"));
        }

        public void OkBtn_UpLobby()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_lobby"));
        }

        public void OkBtn_UpGreat()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_great"));
        }
   }
}
