/*
 * Shows a popup with a close button and a lobby button, each click forwarded to the CloseCommand
 * or LobbyCommand delegate when one is set. Prepare hides the lobby button and shows it again
 * after a wait. The other methods switch the buttons' looks through their state machines.
 */
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using System;
using System.Threading;

namespace UI.Common
{
    [SceneResource("UI/Common/sceneOutOfCoinsFirstTime@.object", ScreenConstructor.UI)]
    public class OutOfCoinsFirstTime : UIControl
    {
        private Button _closeBtn;
        public Action CloseCommand;

        private Button _lobbyBtn;
        public Action LobbyCommand;

        private NinePatchSceneObject _titleBg;

        private BitmapTextSceneObject _titleTxt;

        /// <summary>
        /// Returns to the caller at the await with the lobby button hidden. Being async void, it
        /// cannot be awaited. The wait of 500 on this control's FramePulse uses
        /// CancellationToken.None, so it cannot be cancelled from here. Call it only after
        /// InitializeComponents, since it uses _lobbyBtn.
        /// </summary>
        public async void Prepare()
        {
            _lobbyBtn.Visible = false;
            await GameTimer.Wait(500, this.FramePulse, CancellationToken.None);
            _lobbyBtn.Visible = true;
        }

        public OutOfCoinsFirstTime(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // Both click handlers read their delegate at click time, so commands can be set after
            // initialization, and a null one makes the click do nothing.
            _closeBtn.Clicked += () =>
            {
                if (CloseCommand != null)
                    CloseCommand();
            };

            _lobbyBtn = _sceneObject.FindById<Button>("LobbyBtn");
            _lobbyBtn.Clicked += () =>
            {
                if (LobbyCommand != null)
                    LobbyCommand();
            };

            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            
            base.InitializeComponents();
        }

        #region CloseBtn Versions: dis, up

        public void CloseBtn_Up() { _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void CloseBtn_Dis() { _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }

        #endregion

        #region LobbyBtn Versions: up, up_f_connect, up_trs

        public void LobbyBtn_Up() { _lobbyBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void LobbyBtn_UpFConnect() { _lobbyBtn.StateMachine.SendEvent(new ParamEvent<string>("up_f_connect")); }

        public void LobbyBtn_UpTrs() { _lobbyBtn.StateMachine.SendEvent(new ParamEvent<string>("up_trs")); }

        #endregion
    }
}
