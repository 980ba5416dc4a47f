/*
 * Drives a pick-a-gift popup with three gift buttons, a get-gift button, a santa animation, snow
 * and sound objects. InitializeComponents resolves the scene tree, and the manual initialization
 * step routes each gift button's command into one OnGiftBtnClicked event carrying the index 0, 1
 * or 2. The model holds four text values keyed Gift0, Gift1, Gift2 and ResultWin. The hierarchy
 * API turns a gift index into a model write or a win event, and the many small methods each send
 * one named event to one object's state machine.
 */
using System;
using System.Threading.Tasks;
using Evtero.Events;
using Evtero.Scene;
using SF.Common;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Resources.Core;
using Evtero.Graphics;
using Evtero.Scene.V2;
using Evtero.Content;
using SF.Common.Utils;

namespace Ext.Popups.SantaGifts
{
    [SF.Common.UI.SceneResourceAttribute(@"Ext/Popups/SantaGifts/sceneSantaGifts@.object", SF.Common.UI.ScreenConstructor.DesignerVersion)]
    public class SantaGifts : SF.Common.UI.UIControl
    {
        /// <summary>
        /// Each property pairs a getter and a setter over its own static key string through the
        /// base Model's Get and Set, so Gift0 to Gift2 and ResultWin are stored under four distinct
        /// keys.
        /// </summary>
        public class SantaGiftsModel : SOLMETOR.Resources.Core.Model
        {
            public SantaGiftsModel(SantaGifts sceneObject) : base(sceneObject) { }

                
                private static readonly string Gift0Key = "{Gift0}";

                public string Gift0
                {
                    get
                    {
                        return Get(Gift0Key);
                    }

                    set
                    {
                        Set(Gift0Key, value);
                    }
                }
                
                private static readonly string Gift1Key = "{Gift1}";

                public string Gift1
                {
                    get
                    {
                        return Get(Gift1Key);
                    }

                    set
                    {
                        Set(Gift1Key, value);
                    }
                }
                
                private static readonly string Gift2Key = "{Gift2}";

                public string Gift2
                {
                    get
                    {
                        return Get(Gift2Key);
                    }

                    set
                    {
                        Set(Gift2Key, value);
                    }
                }
                
                /// <summary>
                /// SetGiftValue does not cover this value, so callers set ResultWin through
                /// DataModel directly.
                /// </summary>
                private static readonly string ResultWinKey = "{ResultWin}";

                public string ResultWin
                {
                    get
                    {
                        return Get(ResultWinKey);
                    }

                    set
                    {
                        Set(ResultWinKey, value);
                    }
                }
                
        }

        /// <summary>
        /// InitializeComponents fills these fields. The ones under Modes and Santa are searched
        /// inside those objects, not from the scene root.
        /// </summary>
        private Evtero.Scene.V2.SceneObject _shadow; 
        private Evtero.Scene.V2.SceneObject _bg; 
        private Evtero.Scene.V2.SceneObject _modes; 
        private Evtero.Scene.V2.SceneObject _santa; 
        private Evtero.Scene.V2.SceneObject _snow; 
        private Evtero.Scene.V2.Widgets.Button _gift0Btn; 
        /// <summary>
        /// The command fields are public and replaceable. InitializeComponentsManual sets the three
        /// gift commands to forward into OnGiftBtnClicked, so replacing one later cuts that button
        /// off from the event.
        /// </summary>
        public System.Action Gift0Command;
        private Evtero.Scene.V2.Widgets.Button _gift1Btn; 
        public System.Action Gift1Command;
        private Evtero.Scene.V2.Widgets.Button _gift2Btn; 
        public System.Action Gift2Command;
        private Evtero.Scene.V2.SceneObject _pickYourGift; 
        private Evtero.Scene.V2.SceneObject _note; 
        private Evtero.Scene.V2.Widgets.Button _getGiftBtn; 
        /// <summary>
        /// Unlike the gift commands, GetgiftCommand is left for the caller to assign; until then
        /// the get-gift click handler finds it null and skips it.
        /// </summary>
        public System.Action GetgiftCommand;
        private Evtero.Scene.V2.BitmapTextSceneObject _resultWinText; 
        private Evtero.Scene.V2.SceneObject _bgSound; 
        private Evtero.Scene.V2.SceneObject _santaSound; 
        private Evtero.Scene.V2.RenderTargetSceneObject _rt; 
        private Evtero.Scene.V2.RenderTargetSceneObject _rt2;
        
        public SantaGiftsModel DataModel;

		/// <summary>
		/// Calls the base first, then binds the three gift commands. The Clicked handlers read the
		/// command fields at click time, so it does not matter whether this runs before or after
		/// InitializeComponents, as long as it runs before the first tap.
		/// </summary>
		protected override void InitializeComponentsManual()
		{
			base.InitializeComponentsManual();
        
			Gift0Command = delegate()
			{
				// Tapping Gift0Btn runs Gift0Command, which raises OnGiftBtnClicked with 0; taps
				// on Gift1Btn and Gift2Btn raise 1 and 2 the same way.
				OnGiftBtnClicked.Invoke(0);
			};
			Gift1Command = delegate()
			{
				OnGiftBtnClicked.Invoke(1);
			};
			Gift2Command = delegate()
			{
				OnGiftBtnClicked.Invoke(2);
			};
		}
		
		/// <summary>
		/// Starts with an empty handler so Invoke can be called without a null check even when
		/// nobody has subscribed. Subscribers receive the gift index, 0 to 2.
		/// </summary>
		public event Action<int> OnGiftBtnClicked = delegate(int i) {};
#region Hierarchy API
		
		/// <summary>
		/// Writes value into the model slot for giftId and reports whether the id was known. For
		/// example, SetGiftValue(1, "50") sets Gift1 and returns true, while SetGiftValue(3, "50")
		/// or a negative id changes nothing and returns false.
		/// </summary>
		public bool SetGiftValue(int giftId, string value)
		{
			bool result = true;
			switch(giftId)
			{
				case 0:
					DataModel.Gift0 = value;
					break;
				case 1:
					DataModel.Gift1 = value;
					break;
				case 2:
					DataModel.Gift2 = value;
					break;
				default:
					result = false;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Sends "win" to the state machine of the button matching giftId. An id outside 0 to 2
		/// matches no case and is ignored, with no error and no return value.
		/// </summary>
		public void StartWinAnimation(int giftId)
		{
			switch(giftId)
			{
				case 0:
					Modes_Gift0Btn_Win();
					break;
				case 1:
					Modes_Gift1Btn_Win();
					break;
				case 2:
					Modes_Gift2Btn_Win();
					break;
			}
		}
		
		/// <summary>
		/// Waits on the "hide" animation of the object that _modes returns for the key "Modes". It
		/// sends no event itself, so it is a pure wait.
		/// </summary>
		public Task WaitHideAnimation()
		{
			return _modes["Modes"].WaitForAnimationComplete("hide");
		}
		
#endregion
        public SantaGifts(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents()
        {                   
				// The five top-level objects come from the scene root first, because _modes and
				// _santa must be assigned before the lookups below that search inside them.
				_shadow = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Shadow");  
				_bg = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Bg");  
				_modes = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Modes");  
				_santa = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Santa");  
				_snow = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Snow");  
				// Each gift button is found under Modes. Its Clicked handler calls whichever
				// command the field holds at click time and skips it when null.
				_gift0Btn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("Gift0Btn");  
               _gift0Btn.Clicked += () => 
                {               
                    if (Gift0Command != null)
                    { 
                        Gift0Command();
                    } 
                };
					_gift1Btn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("Gift1Btn");  
               _gift1Btn.Clicked += () => 
                {               
                    if (Gift1Command != null)
                    { 
                        Gift1Command();
                    } 
                };
					_gift2Btn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("Gift2Btn");  
               _gift2Btn.Clicked += () => 
                {               
                    if (Gift2Command != null)
                    { 
                        Gift2Command();
                    } 
                };
					_pickYourGift = _modes.FindById<Evtero.Scene.V2.SceneObject>("PickYourGift");  
					_note = _modes.FindById<Evtero.Scene.V2.SceneObject>("Note");  
					_getGiftBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("GetGiftBtn");  
               _getGiftBtn.Clicked += () => 
                {               
                    if (GetgiftCommand != null)
                    { 
                        GetgiftCommand();
                    } 
                };
					_resultWinText = _modes.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("ResultWinText");
					_bgSound = _modes.FindById<Evtero.Scene.V2.SceneObject>("BgSound");  
					_santaSound = _modes.FindById<Evtero.Scene.V2.SceneObject>("SantaSound");  
					// The two render targets are searched inside Santa, so they depend on _santa
					// having been resolved above.
					_rt = _santa.FindById<Evtero.Scene.V2.RenderTargetSceneObject>("rt");
					_rt2 = _santa.FindById<Evtero.Scene.V2.RenderTargetSceneObject>("rt2");
				
				// The model is created from this control after all lookups and before the base
				// initialization call.
				DataModel = new SantaGiftsModel(this);			
            base.InitializeComponents();           
        }
#region Scene Object's state machine changing Actions
        /// <summary>
        /// Every method from here to the end sends one fixed event string to one object's state
        /// machine, creating a new ParamEvent on each call. The strings are not checked at compile
        /// time, so a misspelled name still builds.
        /// </summary>
        public void Shadow_Show()
        {
            _shadow.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
        
        public void Shadow_Hide()
        {
            _shadow.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
        public void Bg_Show()
        {
            _bg.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
        
        public void Bg_Hide()
        {
            _bg.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
        /// <summary>
        /// Modes takes four events: empty, start, finish and hide. Modes_Hide targets _modes
        /// itself, while WaitHideAnimation waits through _modes with the "Modes" key.
        /// </summary>
        public void Modes_Empty()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("empty"));
        }
        
        public void Modes_Start()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("start"));
        }
        
        public void Modes_Finish()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("finish"));
        }
        
        public void Modes_Hide()
        {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
        /// <summary>
        /// Each gift button has the same seven events: touch_true, touch_false, init, win, up,
        /// win_anim and dim. The Gift0, Gift1 and Gift2 groups differ only in the target button.
        /// </summary>
        public void Modes_Gift0Btn_TouchTrue()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("touch_true"));
        }
        
        public void Modes_Gift0Btn_TouchFalse()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("touch_false"));
        }
        
        public void Modes_Gift0Btn_Init()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("init"));
        }
        
        /// <summary>
        /// StartWinAnimation(0) calls this method. The win_anim event below is separate and is not
        /// sent by the hierarchy API.
        /// </summary>
        public void Modes_Gift0Btn_Win()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("win"));
        }
        
        public void Modes_Gift0Btn_Up()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Modes_Gift0Btn_WinAnim()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("win_anim"));
        }
        
        public void Modes_Gift0Btn_Dim()
        {
            _gift0Btn.StateMachine.SendEvent(new ParamEvent<string>("dim"));
        }
        
        public void Modes_Gift1Btn_TouchTrue()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("touch_true"));
        }
        
        public void Modes_Gift1Btn_TouchFalse()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("touch_false"));
        }
        
        public void Modes_Gift1Btn_Init()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("init"));
        }
        
        public void Modes_Gift1Btn_Win()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("win"));
        }
        
        public void Modes_Gift1Btn_Up()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Modes_Gift1Btn_WinAnim()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("win_anim"));
        }
        
        public void Modes_Gift1Btn_Dim()
        {
            _gift1Btn.StateMachine.SendEvent(new ParamEvent<string>("dim"));
        }
        
        public void Modes_Gift2Btn_TouchTrue()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("touch_true"));
        }
        
        public void Modes_Gift2Btn_TouchFalse()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("touch_false"));
        }
        
        public void Modes_Gift2Btn_Init()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("init"));
        }
        
        public void Modes_Gift2Btn_Win()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("win"));
        }
        
        public void Modes_Gift2Btn_Up()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Modes_Gift2Btn_WinAnim()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("win_anim"));
        }
        
        public void Modes_Gift2Btn_Dim()
        {
            _gift2Btn.StateMachine.SendEvent(new ParamEvent<string>("dim"));
        }
        
        /// <summary>
        /// PickYourGift and Note are both children of Modes. Note switches between note0 and note1,
        /// and the hide_note event goes to PickYourGift, not to Note.
        /// </summary>
        public void Modes_PickYourGift_Show()
        {
            _pickYourGift.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
        
        public void Modes_PickYourGift_HideNote()
        {
            _pickYourGift.StateMachine.SendEvent(new ParamEvent<string>("hide_note"));
        }
        
        public void Modes_Note_Note0()
        {
            _note.StateMachine.SendEvent(new ParamEvent<string>("note0"));
        }
        
        public void Modes_Note_Note1()
        {
            _note.StateMachine.SendEvent(new ParamEvent<string>("note1"));
        }
        
        public void Modes_GetGiftBtn_Up()
        {
            _getGiftBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        /// <summary>
        /// The background sound object accepts play, fade_out, hide, fade_in and stop, each sent as
        /// its own event.
        /// </summary>
        public void Modes_BgSound_Play()
        {
            _bgSound.StateMachine.SendEvent(new ParamEvent<string>("play"));
        }
        
        public void Modes_BgSound_FadeOut()
        {
            _bgSound.StateMachine.SendEvent(new ParamEvent<string>("fade_out"));
        }
        
        public void Modes_BgSound_Hide()
        {
            _bgSound.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
        public void Modes_BgSound_FadeIn()
        {
            _bgSound.StateMachine.SendEvent(new ParamEvent<string>("fade_in"));
        }
        
        public void Modes_BgSound_Stop()
        {
            _bgSound.StateMachine.SendEvent(new ParamEvent<string>("stop"));
        }
        
        /// <summary>
        /// The santa sound object has five play variants, play and play1 to play4, plus hide.
        /// </summary>
        public void Modes_SantaSound_Play()
        {
            _santaSound.StateMachine.SendEvent(new ParamEvent<string>("play"));
        }
        
        public void Modes_SantaSound_Play1()
        {
            _santaSound.StateMachine.SendEvent(new ParamEvent<string>("play1"));
        }
        
        public void Modes_SantaSound_Play2()
        {
            _santaSound.StateMachine.SendEvent(new ParamEvent<string>("play2"));
        }
        
        public void Modes_SantaSound_Play3()
        {
            _santaSound.StateMachine.SendEvent(new ParamEvent<string>("play3"));
        }
        
        public void Modes_SantaSound_Play4()
        {
            _santaSound.StateMachine.SendEvent(new ParamEvent<string>("play4"));
        }
        
        public void Modes_SantaSound_Hide()
        {
            _santaSound.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
        /// <summary>
        /// Santa and Snow are top-level objects found from the scene root, unlike the Modes
        /// children above.
        /// </summary>
        public void Santa_Start()
        {
            _santa.StateMachine.SendEvent(new ParamEvent<string>("start"));
        }
        
        public void Santa_Hide()
        {
            _santa.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
        
        public void Snow_Show()
        {
            _snow.StateMachine.SendEvent(new ParamEvent<string>("show"));
        }
        
        public void Snow_Hide()
        {
            _snow.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
#endregion Scene Object's state machine changing Actions
    }
}
