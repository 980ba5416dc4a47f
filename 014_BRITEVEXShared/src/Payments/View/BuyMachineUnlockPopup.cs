/*
 * Shows a popup offering to buy the unlock of a game, with the game's icon, an optional background
 * image, a priced buy button and a description. The constructor relies on the scene children found
 * in InitializeComponents, wires the close and buy buttons, and adds the icon, background and
 * hidden benefits tooltip objects. GameInfo must be set before Initialize or any button click,
 * because the icon load, the background URL and both analytics paths read it. ApplyBenefits fills
 * the tooltip and lets the tell-me button toggle it, with the touch hook turning it off when a
 * touch is canceled. A buy click is only reported through BuyClicked; the popup does not close
 * itself on buy.
 */
using System;
using System.Threading.Tasks;
using Evtero.Content;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Payments.View
{
	[SceneResource("Popups/sceneUnlockNewGamePopupWithBG@.object", ScreenConstructor.ViewModel)]
	public class BuyMachineUnlockPopup : Popup<Evtero.Unit>, IBenefitContainer
	{
		private ToggleAction _benefitsToggle;
		/// <summary>
		/// Starts with an empty handler, so OnBuyClicked can raise it with no null check even when
		/// nobody subscribed.
		/// </summary>
		public event Action BuyClicked = () => { };

		private readonly GameIconProvider _gameIconProvider;
		private readonly RenvatraAnalytics _analytics;
		private readonly SpriteReferenceSceneObject _iconWebImageSceneObject;
		private readonly WebImageSceneObject _backgroundWebImageSceneObject;
		private readonly TouchHook _touchHook;

		#region UI-Components InitializeComponents

		private BenefitsTooltip _benefitsTooltip;
		private Button _closeBtn;
		private TextRendererSceneObject _titleTxt;
		private SceneObject _content;
		private SceneObject _bottomContent;
		private MultilineTextRendererSceneObject _line1Txt;
		private SceneObject _iconContainer;
		private SceneObject _imageContainer;
		private TextRendererSceneObject _info1Txt;
		private SceneObject _tooltipContainer;
		private TextRendererSceneObject _info2Txt;
		private TextRendererSceneObject _infoTxt;
		private SceneObject _bottomBenefitsPanel;
		private Button _buyBtn;
		private TextRendererSceneObject _infoTxtCollectAll;
		private Button _tellMeBtn;
		private TextRendererSceneObject _btnName;

		/// <summary>
		/// Each lookup runs under its parent, so an id only has to be unique within that parent;
		/// the constructor body uses these fields, so they must be bound by the time it runs.
		/// </summary>
		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_titleTxt = _sceneObject.FindById<TextRendererSceneObject>("TitleTxt");
			_content = _sceneObject.FindById<SceneObject>("Content");
			_bottomContent = _content.FindById<SceneObject>("BottomContent");
			_line1Txt = _content.FindById<MultilineTextRendererSceneObject>("Line1Txt");
			_iconContainer = _content.FindById<SceneObject>("IconContainer");
			_imageContainer = _content.FindById<SceneObject>("ImageContainer");
			_info1Txt = _bottomContent.FindById<TextRendererSceneObject>("Info1Txt");
			_tooltipContainer = _bottomContent.FindById<SceneObject>("TooltipContainer");
			_info2Txt = _bottomContent.FindById<TextRendererSceneObject>("Info2Txt");
			_infoTxt = _bottomContent.FindById<TextRendererSceneObject>("InfoTxt");
			_bottomBenefitsPanel = _bottomContent.FindById<SceneObject>("BottomBenefitsPanel");
			_buyBtn = _bottomContent.FindById<Button>("BuyBtn");
			_infoTxtCollectAll = _bottomBenefitsPanel.FindById<TextRendererSceneObject>("InfoTxtCollectAll");
			_tellMeBtn = _bottomBenefitsPanel.FindById<Button>("TellMeBtn");
			_btnName = _buyBtn.FindById<TextRendererSceneObject>("BtnName");
			base.InitializeComponents();
		}

		#endregion

		#region UI-Components StateMachine

		/// <summary>
		/// Each of these methods only sends a named event to a child's state machine; the string is
		/// the only link to the states defined in the scene resource.
		/// </summary>
		public void BottomContent_ShowTrs()
		{
			_bottomContent.StateMachine.SendEvent(new ParamEvent<string>("ShowTrs"));
		}

		public void BottomContent_ShowMore()
		{
			_bottomContent.StateMachine.SendEvent(new ParamEvent<string>("ShowMore"));
		}

		public void BottomContent_ShowDefault()
		{
			_bottomContent.StateMachine.SendEvent(new ParamEvent<string>("ShowDefault"));
		}


		public void BottomBenefitsPanel_ShowElement()
		{
			_bottomBenefitsPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowElement"));
		}

		public void BottomBenefitsPanel_HideElement()
		{
			_bottomBenefitsPanel.StateMachine.SendEvent(new ParamEvent<string>("HideElement"));
		}

		public void Content_ShowWithBg()
		{
			_content.StateMachine.SendEvent(new ParamEvent<string>("ShowWithBg"));
		}

		public void Content_ShowWithoutBg()
		{
			_content.StateMachine.SendEvent(new ParamEvent<string>("ShowWithoutBg"));
		}

		#endregion

		public BuyMachineUnlockPopup(SceneObject sceneObject, WebImageLoader webImageLoader, GameIconProvider gameIconProvider, RenvatraAnalytics analytics, UIFactory uiFactory, Navigator navigator,
			NavigationStack navigationStack, IHierarchicContentManager contentManager) : base(sceneObject, contentManager)
		{
			_gameIconProvider = gameIconProvider;
			_analytics = analytics;

			// The buttons come from InitializeComponents, so they are already bound when these
			// handlers are attached.
			_closeBtn.Clicked += OnCloseClicked;
			_buyBtn.Clicked += OnBuyClicked;

			_iconWebImageSceneObject = new SpriteReferenceSceneObject(sceneObject.Game);
			_backgroundWebImageSceneObject = new WebImageSceneObject(sceneObject.Game, webImageLoader, true);

			_iconContainer.AddChild(_iconWebImageSceneObject);
			_imageContainer.AddChild(_backgroundWebImageSceneObject);

			_titleTxt.Text = "UNLOCK A NEW GAME";

			_benefitsTooltip = uiFactory.Create<BenefitsTooltip>();
			_tooltipContainer.AddChild(_benefitsTooltip);
			// The tooltip starts hidden and is shown only through the toggle built in
			// ApplyBenefits.
			_benefitsTooltip.Tooltip_HideElements();

			_touchHook = new TouchHook("BuyMachineUnlockPopup", navigator, navigationStack, sceneObject.Game.Platform.GameThreadEnvironment);
		}

		/// <summary>
		/// Read by SetIcon, SetBackground and both click handlers, so it has to be assigned before
		/// Initialize runs or a button can be pressed.
		/// </summary>
		public GameModel GameInfo { get; set; }

		protected override void OnBackButton()
		{
			DoClose(Evtero.Unit.Nothing);
		}

		private void OnBuyClicked()
		{
			// The game name goes into the path, so a game named Foo is tracked as
			// "/pay-to-unlock/Foo/unlock-now-machine-pop-up/buy-button/".
			_analytics.TrackUI(string.Format("/pay-to-unlock/{0}/unlock-now-machine-pop-up/buy-button/", GameInfo.Name));
			BuyClicked();
		}

		private void OnCloseClicked()
		{
			_analytics.TrackUI(string.Format("/pay-to-unlock/{0}/unlock-now-machine-pop-up/x-button/", GameInfo.Name));
			DoClose(Evtero.Unit.Nothing);
		}

		/// <summary>
		/// Both image loads are started before the texts are set, so they run alongside each other
		/// and the button and description show at once. The price is formatted to two decimals, so
		/// 4.5 gives "BUY $4.50".
		/// </summary>
		public async Task Initialize(double price, string description)
		{
			Task setIconTask = SetIcon();
			Task setBackgroundTask = SetBackground();

			_btnName.Text = string.Format("BUY ${0:F2}", price);
			_line1Txt.Text = description.NormalizeMultiline();

			await setIconTask;
			await setBackgroundTask;
		}

		private async Task SetBackground()
		{
			// A null or empty URL leaves the background container empty with no load attempted.
			if (!String.IsNullOrEmpty(GameInfo.MachineUnlockBackgroundUrl))
				await _backgroundWebImageSceneObject.LoadImageAsync(GameInfo.MachineUnlockBackgroundUrl);
		}

		private async Task SetIcon()
		{
			// The popup's CloseToken is passed to the provider; a null result leaves the icon
			// object without a sprite.
			SpriteFrameSheet spriteFrameSheet = await _gameIconProvider.Get(GameInfo, CloseToken);
			if (spriteFrameSheet != null)
			{
				_iconWebImageSceneObject.SpriteFrameSheetReference = spriteFrameSheet;
				var size = spriteFrameSheet.FrameArray[0].Dimension;
				// Centers the origin on the first frame by halving each side with a right shift,
				// so a 128 by 97 frame gets origin (64, 48).
				_iconWebImageSceneObject.TransformModel.Origin = new Evtero.Vector2D(size.Width >> 1, size.Height >> 1);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_touchHook.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Turning the toggle on shows the tooltip and registers the tell-me button with the touch
		/// hook; turning it off hides the tooltip and removes the hook. A canceled touch forces it
		/// off, and the bottom content switches to its ShowMore state.
		/// </summary>
		public void ApplyBenefits(BenefitType[] benefits)
		{
			_benefitsTooltip.ApplyBenefits(benefits);

			_benefitsToggle = new ToggleAction(() =>
			{
				_benefitsTooltip.Tooltip_ShowElements();
				_touchHook.Add(true, _tellMeBtn);
			}, () =>
			{
				_benefitsTooltip.Tooltip_HideElements();
				_touchHook.Remove();
			});

			_tellMeBtn.Clicked += _benefitsToggle.Toggle;
			_touchHook.Canceled += () => _benefitsToggle.ToggleOff();
			BottomContent_ShowMore();
		}

		/// <summary>
		/// Forwards only the status points and the maintenance flag to the tooltip.
		/// </summary>
		public void ApplyTotalRewardsSocialView(LoyaltyStatus status, double statusPoints, bool isMaintenance)
		{
			_benefitsTooltip.ApplyTotalRewardsSocialView(statusPoints, isMaintenance);
		}
	}
}
