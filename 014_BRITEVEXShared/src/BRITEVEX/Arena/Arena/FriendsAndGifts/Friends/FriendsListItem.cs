/*
 * Renders one row of the friends list: avatar, name, level, place, balance and the two gift
 * buttons. SetData stores the model, chooses the row highlight and button state from IsMe and
 * GiftStatus, and loads the avatar into a masked web image placed under the avatar node. Button
 * clicks go to the stored model's Fire methods, which raise the model events the popup wired up. A
 * row can therefore only send gifts after SetData has given it a model.
 */
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.MVC;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;
using BRITEVEX.Shared.Utils;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
	[SceneResource("Popups/Gift/scene.Friends.Item.object", ScreenConstructor.Auto)]
	public class FriendsListItem : ScrollSceneItem, IDataView<FriendListItemModel>
	{
		/// <summary>
		/// Created in the constructor and parented to the avatar node; SetData sets its URL for
		/// each model.
		/// </summary>
		private readonly WebImageSceneObject _webImageControl;
		private FriendListItemModel _model;

		private SceneObject _userAva;
		private SceneObject _textWidthHelper;
		private TtfTextSceneObject _nameText;
		private TextRendererSceneObject _levelText;
		private TextRendererSceneObject _balancelText;
		private TextRendererSceneObject _numberText;
		private SceneObject _buttonsContainer;
		private SceneObject _selectionBg;
		private SceneObject _defaultIcon;
		private TextRendererSceneObject _sendText;
		private TextRendererSceneObject _freeGiftSendText;
		private Button _freeCoinsBtn;
		private Button _freeSpinsBtn;
		private TextRendererSceneObject _freeCoinsBtnBtnName;
		private TextRendererSceneObject _freeSpinsBtnBtnName;

		public FriendsListItem(SceneObject sceneObject, WebImageLoader webImageLoader, IHierarchicContentManager contentManager) :
		base(sceneObject, contentManager) {
			var mask = MvcUtils.CreateMaskAndGlowEffect(ContentManager, sceneObject.Game);
			_webImageControl = new WebImageSceneObject(sceneObject.Game, webImageLoader, true);
			_webImageControl.Effect = mask;
			// The load result decides whether the placeholder icon stays visible.
			_webImageControl.Loaded += WebImageControlOnLoaded;
			_userAva.AddChild(_webImageControl);
			_freeCoinsBtn.Clicked += OnFreeCoinsClicked;
			_freeSpinsBtn.Clicked += OnFreeSpinsClicked;
		}

		/// <summary>
		/// A successful load hides the default icon; a failed load leaves it shown.
		/// </summary>
		private void WebImageControlOnLoaded(bool isSuccess) {
			_defaultIcon.Hidden = isSuccess;
		}

		/// <summary>
		/// SetData must run first, because _model is null until then.
		/// </summary>
		private void OnFreeSpinsClicked() {
			_model.FireSendFreeSpins();
		}

		private void OnFreeCoinsClicked() {
			_model.FireSendFreeCoins();
		}

		public void SetData(FriendListItemModel model, int tag) {
			// Reset before the new URL is set, so the placeholder shows until the new avatar loads
			// successfully.
			_defaultIcon.Hidden = false;
            // Selection Background
			if (model.IsMe) {
				SelectionBg_ShowElement();
			} else {
				SelectionBg_HideElement();
			}
            // Buttons
			if(model.IsMe) {
				ButtonsContainer_HideAll();
			} else {
				if(model.GiftStatus == FriendListItemModel.GiftState.SentGiftEarlier) {
					ButtonsContainer_ShowBackgroundOnly();
				} else if( model.GiftStatus == FriendListItemModel.GiftState.None) {
					ButtonsContainer_ShowAll();
				} else if(model.GiftStatus != FriendListItemModel.GiftState.SentGiftEarlier) {
					if (model.GiftStatus == FriendListItemModel.GiftState.SentCoins ||
						model.GiftStatus == FriendListItemModel.GiftState.SentSpins)
					{
						ButtonsContainer_ShowBackgroundOnly();
					} else {
						ButtonsContainer_HideAll();
					}
				}
			}
			_model = model;
			_balancelText.Text = model.Balance.ToShortcutK();
			// The avatar URL is requested for the avatar node's current size; for example, a
			// 100x100 node asks the model's delegate for a 100 by 100 image.
			_webImageControl.Url = model.GetAvatarUri(_userAva.Size);
			_nameText.SetTrimmedText(model.FirstName,0);
			// Example: Level 12 shows as "Level 12" and Place 3 as "3.".
			_levelText.Text = "Level " + model.Level;
			_numberText.Text = model.Place + ".";
		}
		/// <summary>
		/// SetData does not call this or ShowManIcon; a gendered placeholder is chosen only when a
		/// caller asks for it.
		/// </summary>
		public void DefaultIcon_ShowWomanIcon() {
			_defaultIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowWomanIcon"));
		}

		public void DefaultIcon_ShowManIcon() {
			_defaultIcon.StateMachine.SendEvent(new ParamEvent<string>("ShowManIcon"));
		}

		public void ButtonsContainer_ShowBackgroundOnly() {
			_buttonsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowBackgroundOnly"));
		}

		public void ButtonsContainer_HideAll() {
			_buttonsContainer.StateMachine.SendEvent(new ParamEvent<string>("HideAll"));
		}

		public void ButtonsContainer_ShowAll() {
			_buttonsContainer.StateMachine.SendEvent(new ParamEvent<string>("ShowAll"));
		}

		public void SelectionBg_ShowElement() {
			_selectionBg.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
		}

		public void SelectionBg_HideElement() {
			_selectionBg.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
		}

		/// <summary>
		/// The default icon is looked up under the avatar node, and the gift buttons and texts
		/// under the buttons container, so the scene must nest them that way.
		/// </summary>
		protected override void InitializeComponents() {
			_userAva = _sceneObject.FindById<SceneObject>("UserAva");
			_textWidthHelper = _sceneObject.FindById<SceneObject>("TextWidthHelper");
			_nameText = _sceneObject.FindById<TtfTextSceneObject>("NameText");
			_levelText = _sceneObject.FindById<TextRendererSceneObject>("LevelText");
			_balancelText = _sceneObject.FindById<TextRendererSceneObject>("BalancelText");
			_numberText = _sceneObject.FindById<TextRendererSceneObject>("NumberText");
			_buttonsContainer = _sceneObject.FindById<SceneObject>("ButtonsContainer");
			_selectionBg = _sceneObject.FindById<SceneObject>("SelectionBg");
			_defaultIcon = _userAva.FindById<SceneObject>("DefaultIcon");
			_sendText = _buttonsContainer.FindById<TextRendererSceneObject>("SendText");
			_freeGiftSendText = _buttonsContainer.FindById<TextRendererSceneObject>("FreeGiftSendText");
			_freeCoinsBtn = _buttonsContainer.FindById<Button>("FreeCoinsBtn");
			_freeSpinsBtn = _buttonsContainer.FindById<Button>("FreeSpinsBtn");
			_freeCoinsBtnBtnName = _freeCoinsBtn.FindById<TextRendererSceneObject>("BtnName");
			_freeSpinsBtnBtnName = _freeSpinsBtn.FindById<TextRendererSceneObject>("BtnName");
			base.InitializeComponents();
		}
	}
}
