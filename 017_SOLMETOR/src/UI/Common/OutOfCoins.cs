/*
 * Wraps the out-of-coins pop-up. InitializeComponents finds the close and buy-coins buttons under
 * the root and the title background and text under a Mode object, then sends clicks to
 * CloseCommand and BuycoinsCommand. There is no data model, so callers drive it only through
 * events: up and dis for the close button, up for buy-coins, and default or new_user for Mode's
 * state machine.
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
	[SceneResource("UI/Common/sceneOutOfCoins@.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class OutOfCoins : UIControl
	{
		private Button _closeBtn;
		public System.Action CloseCommand;
		private Button _buyCoinsBtn;
		public System.Action BuycoinsCommand;
		private SceneObject _mode;
		private NinePatchSceneObject _titleBg;
		private BitmapTextSceneObject _titleTxt;

		public OutOfCoins(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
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
			

			_buyCoinsBtn = _sceneObject.FindById<Button>("BuyCoinsBtn");
			_buyCoinsBtn.Clicked += () => 
			{
				if (BuycoinsCommand != null)
				{
					BuycoinsCommand();
				}
			};
			

			// The title pieces are searched under Mode, not the root, so in the scene they must be
			// its children.
			_mode = _sceneObject.FindById<SceneObject>("Mode");
			_titleBg = _mode.FindById<NinePatchSceneObject>("TitleBg");
			_titleTxt = _mode.FindById<BitmapTextSceneObject>("TitleTxt");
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
		

		public void BuyCoinsBtn_Up()
		{
			_buyCoinsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		

		public void Mode_Default()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("default"));
		}
		

		/// <summary>
		/// Mode_Default and Mode_NewUser differ only in the event name they send to the same state
		/// machine.
		/// </summary>
		public void Mode_NewUser()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("new_user"));
		}
		
	}
}
