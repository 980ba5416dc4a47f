/*
 * Wraps a shared popup scene made of a close button and a mode container whose content part holds
 * a contact button and some coin texts. Initialization resolves these widgets by id, and each
 * nested lookup searches inside the object found before it. It wires the two buttons' clicks to
 * the CloseCommand and ContactCommand delegates and then creates DataModel over this control. The
 * model's coins property writes a coin value through the base Model. The remaining methods send
 * named events to the close button, the mode object and the contact button.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Resources.Core;
using SF.Common.UI;

using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

namespace Ext.Popups.RateUs
{
    [SceneResource("Ext/Popups/RateUs/sceneHereCoins@.object", ScreenConstructor.Shared)]
    public class HereCoins : UIControl
    {
                
        private Button _closeBtn;
        public Action CloseCommand;                
        
        private NinePatchSceneObject _titleBg;
        
        private BitmapTextSceneObject _titleTxt;
        
        private SceneObject _mode;
        
        private SceneObject _content;
        
        private Button _contactBtn;
        public Action ContactCommand;
        
        /// <summary>
        /// Holds every CoinsText object under the content node rather than a single one, since
        /// FindAllById collects all matches.
        /// </summary>
        private IReadOnlyCollection<BitmapTextSceneObject> _contentCoinsText;
        
        private NinePatchSceneObject _btnBg;
        
		/// <summary>
		/// Exposes one string value, coins, which is read and written in the base Model under the
		/// fixed key below.
		/// </summary>
		public class HereCoinsModel : Model
		{
			private static readonly String coinsKey = "{coins}";         
			public String coins
			{
				get { return Get(coinsKey); }
				set { Set(coinsKey, value); }
			}
			public HereCoinsModel(HereCoins sceneObject) : base(sceneObject)
			{ 
				
			}
		}
		public HereCoinsModel DataModel;
		

        public HereCoins(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) { CloseCommand(); } };
            
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            
            // Content is searched within Mode rather than the whole scene, so Mode has to be
            // resolved before this line.
            _content = _mode.FindById<SceneObject>("Content");
            
            _contactBtn = _content.FindById<Button>("ContactBtn");
            _contactBtn.Clicked += () => { if (ContactCommand != null) { ContactCommand(); } };
            
            _contentCoinsText = _content.FindAllById<BitmapTextSceneObject>("CoinsText");
            
            // BtnBg is looked up inside the contact button, which limits the search to that
            // button's own subtree.
            _btnBg = _contactBtn.FindById<NinePatchSceneObject>("BtnBg");
            

			// The model is built after the widget lookups and before the base call. DataModel
			// stays null until this line has run.
			DataModel = new HereCoinsModel(this);
            
            base.InitializeComponents();
        }
        
		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
		public void CloseBtn_Dis()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<String>("dis"));
		}
		/// <summary>
		/// The mode object takes two named states here, st0 and st1, each sent as its own event
		/// string.
		/// </summary>
		public void Mode_St0()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<String>("st0"));
		}
		public void Mode_St1()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<String>("st1"));
		}
		public void Mode_Content_ContactBtn_Up()
		{
			_contactBtn.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
    }
}
