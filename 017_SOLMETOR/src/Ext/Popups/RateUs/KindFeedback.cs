/*
 * Wraps a shared popup scene with a close button and a mode container whose content part holds a
 * rate button, a spread button and a coins text. Initialization resolves these widgets by id, and
 * each nested lookup searches inside the object found earlier. It wires the three buttons' clicks
 * to CloseCommand, RateCommand and SpreadCommand, and then creates DataModel over this control.
 * The model's coins property writes a coin value through the base Model. The remaining methods
 * send named events to the close button, the four-state mode object and the two content buttons.
 */
using System;
using SOLMETOR.Resources.Core;
using SF.Common.UI;

using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

namespace Ext.Popups.RateUs
{
    [SceneResource("Ext/Popups/RateUs/sceneKindFeedback@.object", ScreenConstructor.Shared)]
    public class KindFeedback : UIControl
    {
                
        private Button _closeBtn;
        public Action CloseCommand;                
        
        private NinePatchSceneObject _titleBg;
        
        private SceneObject _mode;
        
        private BitmapTextSceneObject _titleTxt;
        
        private SceneObject _content;
        
        private Button _rateBtn;
        public Action RateCommand;
        
        private Button _spreadBtn;
        public Action SpreadCommand;
        
        /// <summary>
        /// Only one CoinsText object is kept here, resolved with FindById instead of a collection
        /// lookup.
        /// </summary>
        private BitmapTextSceneObject _coinsText;
        
        private NinePatchSceneObject _rateBtnBtnBg;
        
        private NinePatchSceneObject _spreadBtnBtnBg;
        
		/// <summary>
		/// Carries a single string value, coins, which is stored in the base Model under the fixed
		/// key below.
		/// </summary>
		public class KindFeedbackModel : Model
		{
			private static readonly String coinsKey = "{coins}";         
			public String coins
			{
				get { return Get(coinsKey); }
				set { Set(coinsKey, value); }
			}
			public KindFeedbackModel(KindFeedback sceneObject) : base(sceneObject)
			{ 
				
			}
		}
		public KindFeedbackModel DataModel;
		

        public KindFeedback(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // A click with no CloseCommand assigned does nothing, because the delegate is checked
            // when the click happens.
            _closeBtn.Clicked += () => { if (CloseCommand != null) { CloseCommand(); } };
            
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            
            // Content is searched within Mode, so Mode must already be resolved even though the
            // title text is looked up between them.
            _content = _mode.FindById<SceneObject>("Content");
            
            _rateBtn = _content.FindById<Button>("RateBtn");
            _rateBtn.Clicked += () => { if (RateCommand != null) { RateCommand(); } };
            
            _spreadBtn = _content.FindById<Button>("SpreadBtn");
            _spreadBtn.Clicked += () => { if (SpreadCommand != null) { SpreadCommand(); } };
            
            _coinsText = _content.FindById<BitmapTextSceneObject>("CoinsText");
            
            // Both buttons contain a child with the id BtnBg, so each background is searched
            // within its own button to keep the two apart.
            _rateBtnBtnBg = _rateBtn.FindById<NinePatchSceneObject>("BtnBg");
            
            _spreadBtnBtnBg = _spreadBtn.FindById<NinePatchSceneObject>("BtnBg");
            

			// The model is created after every lookup and before the base call, and DataModel is
			// null until then.
			DataModel = new KindFeedbackModel(this);
            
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
		public void Mode_St0()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<String>("st0"));
		}
		public void Mode_St1()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<String>("st1"));
		}
		/// <summary>
		/// The mode object accepts four named states, st0 through st3, and each method sends
		/// exactly one of them.
		/// </summary>
		public void Mode_St2()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<String>("st2"));
		}
		public void Mode_St3()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<String>("st3"));
		}
		/// <summary>
		/// Sends the up event to the rate button only, because the spread button has its own state
		/// machine.
		/// </summary>
		public void Mode_Content_RateBtn_Up()
		{
			_rateBtn.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
		public void Mode_Content_SpreadBtn_Up()
		{
			_spreadBtn.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
    }
}
