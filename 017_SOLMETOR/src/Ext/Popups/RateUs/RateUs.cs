/*
 * Wraps a rating popup with a close button and five rate buttons indexed 0 to 4.
 * InitializeComponents finds each button by id and hooks its Clicked event to a matching public
 * Action field, so callers react to taps by assigning those fields. The Up and Dis methods push
 * "up" or "dis" events into a single button's state machine. The RateNBtn properties expose the
 * buttons themselves.
 */
using System;
using Evtero.Events;
using Evtero.Scene;
using SF.Common;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Resources.Core;
using Evtero.Scene.V2;
using Evtero.Content;
using SF.Common.Utils;

namespace Ext.Popups.RateUs
{
    [SF.Common.UI.SceneResourceAttribute(@"Ext/Popups/RateUs/sceneRateUs@.object", SF.Common.UI.ScreenConstructor.DesignerVersion)]
    public class RateUs : SF.Common.UI.UIControl
    {
        private Evtero.Scene.V2.Widgets.Button _closeBtn; 
        /// <summary>
        /// Each of these Action fields is a single assignable delegate rather than an event, so
        /// assigning one replaces whatever handler was there before.
        /// </summary>
        public System.Action CloseCommand;
        private Evtero.Scene.V2.Widgets.Button _rate0Btn; 
        public System.Action Rate0Command;
        private Evtero.Scene.V2.Widgets.Button _rate1Btn; 
        public System.Action Rate1Command;
        private Evtero.Scene.V2.Widgets.Button _rate2Btn; 
        public System.Action Rate2Command;
        private Evtero.Scene.V2.Widgets.Button _rate3Btn; 
        public System.Action Rate3Command;
        private Evtero.Scene.V2.Widgets.Button _rate4Btn; 
        public System.Action Rate4Command;
        private Evtero.Scene.V2.NinePatchSceneObject _titleBg;
        private Evtero.Scene.V2.BitmapTextSceneObject _titleTxt;
        
        
        /// <summary>
        /// The five properties hand out the button objects, so callers can work with them beyond
        /// the up and dis events this class offers.
        /// </summary>
        public Button Rate4Btn
        {
            get { return _rate4Btn; }
        }

        public Button Rate3Btn
        {
            get { return _rate3Btn; }
        }

        public Button Rate2Btn
        {
            get { return _rate2Btn; }
        }

        public Button Rate1Btn
        {
            get { return _rate1Btn; }
        }

        public Button Rate0Btn
        {
            get { return _rate0Btn; }
        }

        public RateUs(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents()
        {                   
				_closeBtn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("CloseBtn");  
               // Every click handler in this method follows the same pattern: it reads its command
               // field when the click happens. Commands set after initialization therefore still
               // run, and an unset command turns the click into a no-op.
               _closeBtn.Clicked += () => 
                {               
                    if (CloseCommand != null)
                    { 
                        CloseCommand();
                    } 
                };
					// Like the close button, rate buttons 0 to 4 are each looked up from the scene
					// root and paired one to one with Rate0Command to Rate4Command; for example, a
					// tap on Rate3Btn runs only Rate3Command.
					_rate0Btn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("Rate0Btn");  
               _rate0Btn.Clicked += () => 
                {               
                    if (Rate0Command != null)
                    { 
                        Rate0Command();
                    } 
                };
					_rate1Btn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("Rate1Btn");  
               _rate1Btn.Clicked += () => 
                {               
                    if (Rate1Command != null)
                    { 
                        Rate1Command();
                    } 
                };
					_rate2Btn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("Rate2Btn");  
               _rate2Btn.Clicked += () => 
                {               
                    if (Rate2Command != null)
                    { 
                        Rate2Command();
                    } 
                };
					_rate3Btn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("Rate3Btn");  
               _rate3Btn.Clicked += () => 
                {               
                    if (Rate3Command != null)
                    { 
                        Rate3Command();
                    } 
                };
					_rate4Btn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("Rate4Btn");  
               _rate4Btn.Clicked += () => 
                {               
                    if (Rate4Command != null)
                    { 
                        Rate4Command();
                    } 
                };
					// The title background and title text are found from the scene root like the
					// buttons, but being a nine-patch and a bitmap text rather than buttons, they
					// get no click wiring.
					_titleBg = _sceneObject.FindById<Evtero.Scene.V2.NinePatchSceneObject>("TitleBg");
					_titleTxt = _sceneObject.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("TitleTxt");
				
            base.InitializeComponents();           
        }
        
        /// <summary>
        /// Each Up/Dis pair below sends one fixed event string to one button's state machine. The
        /// strings are not checked at compile time, so a misspelled name still compiles.
        /// </summary>
        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
        /// <summary>
        /// The pairs from Rate0Btn_Up and Rate0Btn_Dis through Rate4Btn_Up and Rate4Btn_Dis differ
        /// only in which button field receives the event, so index N always targets _rateNBtn.
        /// </summary>
        public void Rate0Btn_Up()
        {
            _rate0Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Rate0Btn_Dis()
        {
            _rate0Btn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
        public void Rate1Btn_Up()
        {
            _rate1Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Rate1Btn_Dis()
        {
            _rate1Btn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
        public void Rate2Btn_Up()
        {
            _rate2Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Rate2Btn_Dis()
        {
            _rate2Btn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
        public void Rate3Btn_Up()
        {
            _rate3Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Rate3Btn_Dis()
        {
            _rate3Btn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
        public void Rate4Btn_Up()
        {
            _rate4Btn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public void Rate4Btn_Dis()
        {
            _rate4Btn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
        
    }
}
