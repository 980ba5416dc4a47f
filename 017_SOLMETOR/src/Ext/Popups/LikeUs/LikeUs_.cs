/*
 * Binds a shared popup scene to code. On initialization it finds a like button, a close button and
 * a check box by id, and forwards the two buttons' clicks to the public LikeCommand and
 * CloseCommand delegates. Its other methods push named string events into each widget's state
 * machine. The lookups must have run before callers read the check box or call the event methods.
 */
using System;
using SOLMETOR.Resources.Core;
using SF.Common.UI;

using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

namespace Ext.Popups.LikeUs
{
    [SceneResource("Ext/Popups/LikeUs/sceneLikeUs_@.object", ScreenConstructor.Shared)]
    public class LikeUs_ : UIControl
    {
                
        private Button _likeBtn;
        public Action LikeCommand;                
        
        private Button _closeBtn;
        public Action CloseCommand;                
        
        private CheckBox _shareChb;
        /// <summary>
        /// Returns the widget found under the id ShareChb, so it stays null until
        /// InitializeComponents has stored it.
        /// </summary>
        public CheckBox AlreadyLikedCheckBox
        {
            get { return _shareChb; }
        }



        public LikeUs_(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _likeBtn = _sceneObject.FindById<Button>("LikeBtn");
            // The handler reads LikeCommand when the click happens, so the delegate can be
            // assigned after initialization. A click with no delegate set does nothing.
            _likeBtn.Clicked += () => { if (LikeCommand != null) { LikeCommand(); } };
            
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) { CloseCommand(); } };
            
            _shareChb = _sceneObject.FindById<CheckBox>("ShareChb");
            
            base.InitializeComponents();
        }
        
		/// <summary>
		/// Each of these methods sends one event string to one widget's state machine. Calling one
		/// before InitializeComponents fails on the still-null field.
		/// </summary>
		public void LikeBtn_Up()
		{
			_likeBtn.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
		public void CloseBtn_Hide()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<String>("hide"));
		}
		public void ShareChb_Up()
		{
			_shareChb.StateMachine.SendEvent(new ParamEvent<String>("up"));
		}
		public void ShareChb_Dis()
		{
			_shareChb.StateMachine.SendEvent(new ParamEvent<String>("dis"));
		}
    }
}
