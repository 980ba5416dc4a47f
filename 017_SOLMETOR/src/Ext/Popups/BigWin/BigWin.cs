/*
 * Wraps the big-win popup scene: InitializeComponents looks up the WinText object and builds a
 * model keyed by the string "{Win}", ShowPopup sends "start_anim" to the root state machine, and
 * HidePopup hands back a task tied to the "finish_anim" animation.
 */
using System.Threading.Tasks;
using Evtero.Events;
using Evtero.Scene;
using SF.Common;
using Evtero.Scene.V2;
using Evtero.Content;
using SF.Common.Utils;
using SOLMETOR.Resources.Core;

namespace Ext.Popups.BigWin
{
    [SF.Common.UI.SceneResourceAttribute(@"Ext/Popups/BigWin/sceneBigWin.object", SF.Common.UI.ScreenConstructor.DesignerVersion)]
    public class BigWin : SF.Common.UI.UIControl
    {
        public class BigWinModel : SOLMETOR.Resources.Core.Model
        {
            public BigWinModel(BigWin sceneObject) : base(sceneObject) { }

                
                /// <summary>
                /// The Win getter and setter share this key, and both pass it to the base Model's
                /// Get and Set.
                /// </summary>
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
        private Evtero.Scene.V2.BitmapTextSceneObject _winText;

        public BigWinModel DataModel;

        public void ShowPopup()
        {
            _sceneObject.StateMachine.SendEvent(new ParamEvent<string>("start_anim"));
        }

        /// <summary>
        /// Unlike ShowPopup, this sends no event to the state machine; it only returns a task that
        /// waits for the "finish_anim" animation to complete.
        /// </summary>
        public Task HidePopup()
        {
            return _sceneObject.WaitForAnimationComplete("finish_anim");
        }

        public BigWin(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
              : base(rootSceneObject, contentManager)
          {
          }


          protected override void InitializeComponents()
          {
				_winText = _sceneObject.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("WinText");
				
				DataModel = new BigWinModel(this);			
				
          		base.InitializeComponents();
          }
    }
}
