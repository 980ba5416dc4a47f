/*
 * Wraps the not-enough-coins pop-up. InitializeComponents finds the close and buy-coins buttons, a
 * title background and title text under the root, and sends each click to CloseCommand or
 * BuycoinsCommand. There is no data model. CloseBtn_Up, CloseBtn_Dis and BuyCoinsBtn_Up send up or
 * dis events to the button state machines, and they need InitializeComponents to have run.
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
	[SceneResource("UI/Common/sceneNotEnoughCoins@.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class NotEnoughCoins : UIControl
	{
		private Button _closeBtn;
		public System.Action CloseCommand;
		private Button _buyCoinsBtn;
		public System.Action BuycoinsCommand;
		private NinePatchSceneObject _titleBg;
		private BitmapTextSceneObject _titleTxt;

		public NotEnoughCoins(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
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
			// The null check happens at click time, so the command may be left unset or replaced
			// later and the button still works without throwing.
			_buyCoinsBtn.Clicked += () => 
			{
				if (BuycoinsCommand != null)
				{
					BuycoinsCommand();
				}
			};
			

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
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
		
	}
}
