/*
 * Connects a share-coins popup scene to code. InitializeComponents finds the close and share
 * buttons, a text line and the title parts by id. It routes each button's Clicked event to a
 * public command delegate, then creates a data model over the control. Callers assign the commands
 * and set DataModel.Coins. They switch button states with the _Up and _Dis methods, which send
 * named events to each button's state machine.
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

    [SceneResource("UI/Common/sceneShareCoins@.object")]
    public class ShareCoins: UIControl
    {
        /// <summary>
        /// Holds the popup's Coins value through the base Get and Set under the key "{Coins}". The
        /// key is static, so every instance uses the same key string.
        /// </summary>
        public class ShareCoinsModel: SOLMETOR.Resources.Core.Model
        {
            public ShareCoinsModel(ShareCoins sceneObject): base(sceneObject)
            {
            }

            public string Coins
            {
                get { return Get(CoinsKey); }
                set { Set(CoinsKey, value); }
            }

            static readonly string CoinsKey = "{Coins}";
        }

        Button _closeBtn;
        /// <summary>
        /// The click handler reads this field when the click happens, so the field can be assigned
        /// after initialization. While it is null, a click does nothing.
        /// </summary>
        public System.Action CloseCommand;
        BitmapTextSceneObject _line0;
        Button _shareFreeCoinsBtn;
        public System.Action SharefreecoinsCommand;
        NinePatchSceneObject _titleBg;
        BitmapTextSceneObject _titleTxt;

        public ShareCoins(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Stays null until InitializeComponents creates it, after all the lookups.
        /// </summary>
        public ShareCoinsModel DataModel;

        protected override void InitializeComponents()
        {
            // Every lookup id must match an element in the scene resource. Each button must be
            // found before a handler can be attached to its Clicked event.
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => {
                if (CloseCommand != null)
                    CloseCommand();
            };
            _line0 = _sceneObject.FindById<BitmapTextSceneObject>("Line0");
            _shareFreeCoinsBtn = _sceneObject.FindById<Button>("ShareFreeCoinsBtn");
            _shareFreeCoinsBtn.Clicked += () => {
                if (SharefreecoinsCommand != null)
                    SharefreecoinsCommand();
            };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            DataModel = new ShareCoinsModel(this);

            // Runs last, after every child is found, every handler is attached and DataModel is
            // created.
            base.InitializeComponents();
        }

        public void CloseBtn_Up()
        {
            // Sends "up" to the close button's state machine. CloseBtn_Dis below sends "dis" to
            // the same machine.
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }

        public void ShareFreeCoinsBtn_Up()
        {
            _shareFreeCoinsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void ShareFreeCoinsBtn_Dis()
        {
            _shareFreeCoinsBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
   }
}
