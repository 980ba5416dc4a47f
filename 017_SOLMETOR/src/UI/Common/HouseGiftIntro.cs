/*
 * Sets up a gift popup that shows a user's avatar and name, with close and collect buttons.
 * Prepare must run after the generated lookups. It adds an image child under the avatar slot and
 * fills it either from a local sprite sheet or from a URL built for the slot's size. It then wires
 * the given callback to the collect button.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SOLMETOR.Resources.Core;
using Evtero.Events;

namespace UI.Common
{
	[SceneResource("UI/Common/sceneHouseGiftIntro@.object")]
	public class HouseGiftIntro : UIControl
	{
		private WebImageSceneObject _webImageControl;

		public void Prepare(bool isStandalone, WebImageLoader webImageLoader, Func<Size, string> getAvatarUri, SpriteFrameSheet spriteFrame, string name, Action onClose)
		{
			// Each call adds a new image child under the avatar, and the field keeps only the
			// latest one.
			_webImageControl = new WebImageSceneObject(_userAva.Game, webImageLoader, true);
			_userAva.AddChild(_webImageControl);
			// Standalone mode uses the supplied sprite sheet and never calls getAvatarUri. The URL
			// callback is only invoked in the other branch.
			if (isStandalone)
			{
				_webImageControl.NormalSpriteRenderer.SpriteFrameSheet = spriteFrame;
			}
			else
			{
				_webImageControl.Url = getAvatarUri(_userAva.Size);
			}

			_nameTxt.Text = name;

			// The callback runs when the collect button is clicked, through the handler attached
			// in InitializeComponents. CloseCommand is left unchanged.
			CollectCommand = onClose;
		}

		#region Generated Code
		private Button _closeBtn;
		public Action CloseCommand;
		private SceneObject _userAva;
		private TtfTextSceneObject _nameTxt;
		private NinePatchSceneObject _titleBg;
		private Button _collectBtn;
		public Action CollectCommand;
		private BitmapTextSceneObject _titleTxt;
		private NinePatchSceneObject _btnBg;

		public HouseGiftIntro(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_closeBtn.Clicked += () => 
			{
				if(CloseCommand != null)
				{
					CloseCommand();
				}
			};
			_userAva = _sceneObject.FindById<SceneObject>("UserAva");
			_nameTxt = _sceneObject.FindById<TtfTextSceneObject>("NameTxt");
			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
			_collectBtn = _sceneObject.FindById<Button>("CollectBtn");
			_collectBtn.Clicked += () => 
			{
				if(CollectCommand != null)
				{
					CollectCommand();
				}
			};
			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
			// The button background is looked up under the collect button, not the root.
			_btnBg = _collectBtn.FindById<NinePatchSceneObject>("BtnBg");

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

		public void CollectBtn_Up() 
		{
			_collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}



		#endregion
	}
}
