/*
 * Drives the bonanza-win popup, which adds an OK button and a share checkbox to a win display.
 * InitializeComponents resolves the scene objects, wires the OK button's click to the OkCommand
 * field and creates the model. ShowPopup starts "start_anim" and then resets the checkbox, while
 * HidePopup returns a cancellable wait on "finish_anim". The checkbox's Down flag is the sharing
 * choice exposed through IsSharingSelected.
 */
using System;
using System.Threading.Tasks;
using Evtero.Events;
using Evtero.Scene;
using SF.Common;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Resources.Core;
using Evtero.Scene.V2;
using Evtero.Content;
using System.Threading;
using SF.Common.Utils;

namespace Ext.Popups.BonanzaWin
{
    [SF.Common.UI.SceneResourceAttribute(@"Ext/Popups/BonanzaWin/sceneBonanzaWin.object", SF.Common.UI.ScreenConstructor.DesignerVersion)]
    public class BonanzaWin : SF.Common.UI.UIControl, SF.Common.UI.IShareablePopup
    {
        public class BonanzaWinModel : SOLMETOR.Resources.Core.Model
        {
            public BonanzaWinModel(BonanzaWin sceneObject) : base(sceneObject) { }

                
                private static readonly string WinKey = "{Win}";

                public string Win
                {
                    get
                    {
                        return Get(WinKey);
                    }

                    set
                    {
                        Set(WinKey, value);
                    }
                }
                
        }
                        
        private Evtero.Scene.V2.Widgets.Button _okBtn; 
        public System.Action OkCommand;
        private Evtero.Scene.V2.Widgets.CheckBox _shareChb; 
        private Evtero.Scene.V2.BitmapTextSceneObject _winText;
        private Evtero.Scene.V2.NinePatchSceneObject _btnBg;

        public BonanzaWinModel DataModel;

        /// <summary>
        /// Only the checkbox's Down flag backs this property and no separate copy is kept, so
        /// reading it returns whatever the checkbox holds at that moment.
        /// </summary>
        public bool IsSharingSelected
        {
            get { return _shareChb.Down; }
            set { _shareChb.Down = value; }
        }

        public Evtero.Scene.V2.Widgets.CheckBox ShareCheckBox
        {
            get { return _shareChb; }
        }

        public void ShowPopup()
        {
            _sceneObject.StateMachine.SendEvent(new ParamEvent<string>("start_anim"));

            // Each time the popup is shown, the checkbox gets "hide" and then "up", in that order,
            // right after the popup animation is started.
            ShareChb_Hide();
            ShareChb_Up();
        }

        /// <summary>
        /// The token is passed straight to the wait, so the caller can stop waiting; the method
        /// sends no event of its own.
        /// </summary>
        public Task HidePopup(CancellationToken cancellationToken)
        {
            return _sceneObject.WaitForAnimationComplete("finish_anim", cancellationToken);
        }

        public BonanzaWin(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents()
        {                   
				_okBtn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("OkBtn");  
               // The handler reads OkCommand when the click happens. A command assigned after
               // initialization is still used, and a click with no command assigned does nothing.
               _okBtn.Clicked += () => 
                {               
                    if (OkCommand != null)
                    { 
                        OkCommand();
                    } 
                };
					_shareChb = _sceneObject.FindById<Evtero.Scene.V2.Widgets.CheckBox>("ShareChb"); 
					_winText = _sceneObject.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("WinText");
					// BtnBg is searched under the OK button rather than the scene root, so it has
					// to be a child of that button.
					_btnBg = _okBtn.FindById<Evtero.Scene.V2.NinePatchSceneObject>("BtnBg");
				
				DataModel = new BonanzaWinModel(this);			
            base.InitializeComponents();           
        }
        
        public void OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void ShareChb_Up()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        public void ShareChb_Hide()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
    }
}
