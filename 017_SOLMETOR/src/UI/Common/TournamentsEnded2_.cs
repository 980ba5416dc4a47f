/*
 * Connects a second tournament-ended popup that adds a rank and level readout and a share
 * checkbox. InitializeComponents finds the buttons, texts and checkbox by id. It forwards close
 * and OK clicks to their command delegates and creates a model holding Rank. The OK button has
 * four state methods, and the close button and checkbox have "up" and "dis" states. Each method
 * only sends its event name to the target's state machine.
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

    [SceneResource("UI/Common/sceneTournamentsEnded2_@.object")]
    public class TournamentsEnded2_: UIControl
    {
        /// <summary>
        /// Holds Rank through the base Get and Set under the fixed key "{Rank}". No property is
        /// defined here for the level text.
        /// </summary>
        public class TournamentsEnded2_Model: SOLMETOR.Resources.Core.Model
        {
            public TournamentsEnded2_Model(TournamentsEnded2_ sceneObject): base(sceneObject)
            {
            }

            public string Rank
            {
                get { return Get(RankKey); }
                set { Set(RankKey, value); }
            }

            static readonly string RankKey = "{Rank}";
        }

        Button _closeBtn;
        public System.Action CloseCommand;
        NinePatchSceneObject _titleBg;
        Button _okBtn;
        public System.Action OkCommand;
        BitmapTextSceneObject _rankText;
        BitmapTextSceneObject _levelText;
        /// <summary>
        /// No click handler is attached to the checkbox here. Only its state can be set, through
        /// ShareChb_Up and ShareChb_Dis.
        /// </summary>
        CheckBox _shareChb;
        BitmapTextSceneObject _titleTxt;
        NinePatchSceneObject _btnBg;

        public TournamentsEnded2_(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Null until InitializeComponents has run, because the model is created there after every
        /// child lookup.
        /// </summary>
        public TournamentsEnded2_Model DataModel;

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => {
                if (CloseCommand != null)
                    CloseCommand();
            };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _okBtn = _sceneObject.FindById<Button>("OkBtn");
            // The handler reads OkCommand on each click. A null delegate means the click has no
            // effect.
            _okBtn.Clicked += () => {
                if (OkCommand != null)
                    OkCommand();
            };
            _rankText = _sceneObject.FindById<BitmapTextSceneObject>("RankText");
            _levelText = _sceneObject.FindById<BitmapTextSceneObject>("LevelText");
            _shareChb = _sceneObject.FindById<CheckBox>("ShareChb");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // BtnBg is searched inside _okBtn, so the OK button must be found first.
            _btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");
            DataModel = new TournamentsEnded2_Model(this);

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
        /// Same as OkBtn_Up except for the event name "up_reload". The lobby and great variants
        /// below follow the same pattern.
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

        public void ShareChb_Up()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// Sends "dis" to the checkbox, the same event name the close button uses for its other
        /// state.
        /// </summary>
        public void ShareChb_Dis()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
   }
}
