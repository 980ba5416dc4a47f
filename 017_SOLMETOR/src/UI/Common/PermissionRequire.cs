/*
 * Wraps a permission-request pop-up. InitializeComponents finds the close button under the root,
 * and under a Mode object a text label, a next button, a title background and title text. It then
 * sends clicks to CloseCommand and NextCommand. There is no data model: callers switch among mode0
 * to mode3 by sending those events to Mode's state machine, and set button states with up and dis
 * events. Every public method needs InitializeComponents to have run first.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Audio;
using SF.Common.UI;
using SOLMETOR.Resources.Core;
using Evtero.Events;
using Newtonsoft.Json;

namespace UI.Common
{
	[SceneResource("UI/Common/scenePermissionRequire@.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class PermissionRequire : UIControl
	{
		private Button _closeBtn;
		public System.Action CloseCommand;
		private SceneObject _mode;
		private BitmapTextSceneObject _tf_text;
		private Button _nextBtn;
		public System.Action NextCommand;
		private NinePatchSceneObject _titleBg;
		private BitmapTextSceneObject _titleTxt;
		private NinePatchSceneObject _btnBg;

		public PermissionRequire(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
					: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_closeBtn.Clicked += () => 
			{
				if (CloseCommand != null)
				{
					CloseCommand();
				}
			};
			

			_mode = _sceneObject.FindById<SceneObject>("Mode");
			_tf_text = _mode.FindById<BitmapTextSceneObject>("tf_text");
			// The next button sits under Mode, and its BtnBg is then looked up under the button
			// itself.
			_nextBtn = _mode.FindById<Button>("nextBtn");
			_nextBtn.Clicked += () => 
			{
				if (NextCommand != null)
				{
					NextCommand();
				}
			};
			

			_titleBg = _mode.FindById<NinePatchSceneObject>("TitleBg");
			_titleTxt = _mode.FindById<BitmapTextSceneObject>("TitleTxt");
			_btnBg = _nextBtn.FindById<NinePatchSceneObject>("BtnBg");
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
		

		/// <summary>
		/// Each Mode_ModeN sends modeN to Mode; for example, Mode_Mode2 sends mode2. What each mode
		/// shows is defined by the state machine in the scene.
		/// </summary>
		public void Mode_Mode0()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("mode0"));
		}
		
		public void Mode_Mode1()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("mode1"));
		}
		
		public void Mode_Mode2()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("mode2"));
		}
		
		public void Mode_Mode3()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("mode3"));
		}
		

		public void Mode_NextBtn_Up()
		{
			_nextBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
	}
}
