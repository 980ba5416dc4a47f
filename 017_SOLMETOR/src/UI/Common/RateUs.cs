/*
 * Wraps the rate-us pop-up. InitializeComponents finds the close button, the rate-us button with
 * its background, and a title background and text under the root, then sends clicks to
 * CloseCommand and RateusCommand. There is no data model; CloseBtn_Up, CloseBtn_Dis and
 * RateUsBtn_Up only send up or dis events to the button state machines.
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
	[SceneResource("UI/Common/sceneRateUs@.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class RateUs : UIControl
	{
		private Button _closeBtn;
		public System.Action CloseCommand;
		private NinePatchSceneObject _titleBg;
		private Button _rateUsBtn;
		public System.Action RateusCommand;
		private BitmapTextSceneObject _titleTxt;
		private NinePatchSceneObject _btnBg;

		public RateUs(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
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
			

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
			_rateUsBtn = _sceneObject.FindById<Button>("RateUsBtn");
			// The command is read at click time, so assigning RateusCommand after initialization
			// still takes effect, and a null command makes the click do nothing.
			_rateUsBtn.Clicked += () => 
			{
				if (RateusCommand != null)
				{
					RateusCommand();
				}
			};
			

			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
			_btnBg = _rateUsBtn.FindById<NinePatchSceneObject>("BtnBg");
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
		

		public void RateUsBtn_Up()
		{
			_rateUsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
	}
}
