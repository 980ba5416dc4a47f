/*
 * Shows the replay bonus offer: a coin amount centered with its icon, a formula text, two priced
 * try-again buttons, a back-to-game button, a share checkbox and a benefits tooltip. After
 * construction, callers configure it through the chained With and UseSecondChanceQuestion methods,
 * each of which returns the same popup. The back button closes with BackToGame, while both
 * try-again buttons only raise TryAgain and leave the popup open. ApplyBenefits fills the tooltip,
 * lets the tell-me button toggle it and switches the bottom panel to its new layout. Dispose
 * releases the touch hook and unloads the content manager.
 */
using System;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Payments.View
{
	/// <summary>
	/// Within this class only BackToGame is passed to DoClose; a try-again choice is reported
	/// through the TryAgain event instead.
	/// </summary>
	public enum ReplayBonusPopupResult
	{
		BackToGame,
		TryAgain
	}

	[SceneResource("Popups/ReplayBonus/sceneReplayBonusPopup@.object", ScreenConstructor.ViewModel)]
	public class BuyReplayBonusPopup : Popup<ReplayBonusPopupResult>, IBenefitContainer
	{
		private ToggleAction _benefitsToggle;
		/// <summary>
		/// Starts with an empty handler so both try-again button lambdas can raise it without a
		/// null check.
		/// </summary>
		public event Action TryAgain = () => { };
		private readonly BenefitsTooltip _benefitsTooltip;
		private readonly TouchHook _touchHook;

		#region UI-Components InitializeComponents

		private TextRendererSceneObject _line1;
		private TextRendererSceneObject _coinTxt;
		private SceneObject _coin;
		private SceneObject _bottomPanel;
		private Button _closeBtn;
		private SceneObject _tooltipContainer;
		private TextRendererSceneObject _line4;
		private TextRendererSceneObject _line2;
		private MultilineTextRendererSceneObject _line3;
		private Button _backBtn;
		private Button _tryAgainBigBtn;
		private Button _tryAgainBtn;
		private SceneObject _bottomContent;
		private SceneObject _bottomBenefitsPanel;
		private SceneObject _question;
		private CheckBox _shareCheckbox;
		private TextRendererSceneObject _btnName;
		private TextRendererSceneObject _infoTxt;
		private TextRendererSceneObject _info1Txt;
		private SceneObject _bottomInstruction;
		private MultilineTextRendererSceneObject _tryAgainBigBtnBtnLine2Txt;
		private MultilineTextRendererSceneObject _tryAgainBtnBtnLine2Txt;
		private TextRendererSceneObject _tryAgainBigBtnBtnLine1Txt;
		private TextRendererSceneObject _tryAgainBtnBtnLine1Txt;
		private Button _tellMeButton;

		/// <summary>
		/// Both try-again buttons contain children named BtnLine1Txt and BtnLine2Txt, so each text
		/// is looked up under its own button to keep the two apart.
		/// </summary>
		protected override void InitializeComponents()
		{
			_line1 = _sceneObject.FindById<TextRendererSceneObject>("Line1");
			_coinTxt = _sceneObject.FindById<TextRendererSceneObject>("CoinTxt");
			_coin = _sceneObject.FindById<SceneObject>("coin");
			_bottomPanel = _sceneObject.FindById<SceneObject>("BottomPanel");
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_tooltipContainer = _bottomPanel.FindById<SceneObject>("TooltipContainer");
			_line4 = _bottomPanel.FindById<TextRendererSceneObject>("Line4");
			_line2 = _bottomPanel.FindById<TextRendererSceneObject>("Line2");
			_line3 = _bottomPanel.FindById<MultilineTextRendererSceneObject>("Line3");
			_backBtn = _bottomPanel.FindById<Button>("BackBtn");
			_tryAgainBigBtn = _bottomPanel.FindById<Button>("TryAgainBigBtn");
			_tryAgainBtn = _bottomPanel.FindById<Button>("TryAgainBtn");
			_bottomContent = _bottomPanel.FindById<SceneObject>("BottomContent");
			_bottomBenefitsPanel = _bottomPanel.FindById<SceneObject>("BottomBenefitsPanel");
			_question = _bottomPanel.FindById<SceneObject>("question");
			_shareCheckbox = _bottomPanel.FindById<CheckBox>("ShareCheckbox");
			_btnName = _backBtn.FindById<TextRendererSceneObject>("BtnName");
			_infoTxt = _bottomContent.FindById<TextRendererSceneObject>("InfoTxt");
			_info1Txt = _bottomContent.FindById<TextRendererSceneObject>("Info1Txt");
			_bottomInstruction = _bottomBenefitsPanel.FindById<SceneObject>("BottomInstruction");
			_tryAgainBigBtnBtnLine2Txt = _tryAgainBigBtn.FindById<MultilineTextRendererSceneObject>("BtnLine2Txt");
			_tryAgainBtnBtnLine2Txt = _tryAgainBtn.FindById<MultilineTextRendererSceneObject>("BtnLine2Txt");
			_tryAgainBigBtnBtnLine1Txt = _tryAgainBigBtn.FindById<TextRendererSceneObject>("BtnLine1Txt");
			_tryAgainBtnBtnLine1Txt = _tryAgainBtn.FindById<TextRendererSceneObject>("BtnLine1Txt");
			_tellMeButton = _bottomInstruction.FindById<Button>("TellMeButton");
			base.InitializeComponents();
		}

		#endregion

		#region UI-Components StateMachine

		/// <summary>
		/// ApplyBenefits sends ShowNew; nothing in this class sends ShowOld.
		/// </summary>
		public void BottomPanel_ShowNew()
		{
			_bottomPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowNew"));
		}

		public void BottomPanel_ShowOld()
		{
			_bottomPanel.StateMachine.SendEvent(new ParamEvent<string>("ShowOld"));
		}

		public void BottomContent_ShowTrs()
		{
			_bottomContent.StateMachine.SendEvent(new ParamEvent<string>("ShowTrs"));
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


		public void BottomInstruction_ShowReceiveWithPurchase()
		{
			_bottomInstruction.StateMachine.SendEvent(new ParamEvent<string>("ShowReceiveWithPurchase"));
		}

		public void BottomInstruction_ShowMore()
		{
			_bottomInstruction.StateMachine.SendEvent(new ParamEvent<string>("ShowMore"));
		}

		/// <summary>
		/// The constructor sets the better question; UseSecondChanceQuestion(true) switches it to
		/// the chance question.
		/// </summary>
		public void Question_Better()
		{
			_question.StateMachine.SendEvent(new ParamEvent<string>("better"));
		}

		public void Question_Chance()
		{
			_question.StateMachine.SendEvent(new ParamEvent<string>("chance"));
		}

		#endregion

		public BuyReplayBonusPopup(SceneObject rootSceneObject, UIFactory uiFactory, Navigator navigator,
		                           NavigationStack
			                           navigationStack, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
			HandleCloseButton(_closeBtn);

			// The back-to-game path closes the popup; the try-again handlers below do not.
			_backBtn.Clicked += () => DoClose(ReplayBonusPopupResult.BackToGame);
			_tryAgainBtn.Clicked += () => TryAgain();
			_tryAgainBigBtn.Clicked += () => TryAgain();

			_btnName.Text = "BACK TO GAME";
			Question_Better();

			_benefitsTooltip = uiFactory.Create<BenefitsTooltip>();
			_tooltipContainer.AddChild(_benefitsTooltip);
			_benefitsTooltip.Tooltip_HideElements();

			_touchHook = new TouchHook("BuyReplayBonusPopup", navigator, navigationStack, rootSceneObject.Game.Platform.GameThreadEnvironment);
		}

		/// <summary>
		/// Reads the checkbox at call time, so callers get the state as it is when they ask.
		/// </summary>
		public bool Share
		{
			get { return _shareCheckbox.Down; }
		}

		/// <summary>
		/// Both try-again buttons get the same label, so a cost of 1.5 shows "TRY AGAIN $1.50" on
		/// each.
		/// </summary>
		public BuyReplayBonusPopup WithCost(double cost)
		{
			_tryAgainBtnBtnLine1Txt.Text = _tryAgainBigBtnBtnLine1Txt.Text = string.Format("TRY AGAIN ${0:F2}", cost);
			return this;
		}

		/// <summary>
		/// AlignText runs after the text is set because the centering uses the rendered text
		/// bounds.
		/// </summary>
		public BuyReplayBonusPopup WithCoins(double coins)
		{
			_coinTxt.Text = coins.ToCommaSeparatedStringWithFractional();
			AlignText();
			return this;
		}

		/// <summary>
		/// A fixed second line is appended after a CRLF, so the formula text always comes first.
		/// </summary>
		public BuyReplayBonusPopup WithFormula(string formula)
		{
			_line3.Text = formula + "\r\nBonus Win X Line Bet = Total Win";
			return this;
		}

		/// <summary>
		/// Passing false leaves the current question as it is and does not switch it back to the
		/// better question.
		/// </summary>
		public BuyReplayBonusPopup UseSecondChanceQuestion(bool flag)
		{
			if (flag)
				Question_Chance();
			return this;
		}

		/// <summary>
		/// Centers the coin and its text as one group across the popup width, moving both by the
		/// same amount so their gap stays the same. With a popup 600 wide, a coin 40 wide, text 100
		/// wide (scale 1) and the coin at x 50, the group is 140 wide, its left edge should be at
		/// 230, and both move right by 180. A second call with the same text then moves them by 0.
		/// </summary>
		private void AlignText()
		{
			float coinWidth = _coin.Size.Width*_coin.TransformModel.Scale.X;
			float textWidth = _coinTxt.TextLineRenderer.TextBounds.Width*_coinTxt.TransformModel.Scale.X;
			float fullWidth = coinWidth + textWidth;

			int popupWidth = _sceneObject.Size.Width;
			Evtero.Vector2D correction = new Evtero.Vector2D((popupWidth - fullWidth)/2 - _coin.TransformModel.Position.X, 0);
			_coinTxt.TransformModel.Position = Evtero.Vector2D.Add(_coinTxt.TransformModel.Position, correction);
			_coin.TransformModel.Position = Evtero.Vector2D.Add(_coin.TransformModel.Position, correction);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_touchHook.Dispose();
				// Unlike the machine unlock popup, this popup also unloads its content manager
				// when disposed.
				ContentManager.UnLoad();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Turning the toggle on shows the tooltip and hooks the tell-me button; turning it off
		/// hides the tooltip and removes the hook. A canceled touch forces it off, and the bottom
		/// panel switches to its new layout.
		/// </summary>
		public void ApplyBenefits(BenefitType[] benefits)
		{
			_benefitsTooltip.ApplyBenefits(benefits);

			_benefitsToggle = new ToggleAction(() =>
			{
				_benefitsTooltip.Tooltip_ShowElements();
				_touchHook.Add(true, _tellMeButton);
			}, () =>
			{
				_benefitsTooltip.Tooltip_HideElements();
				_touchHook.Remove();
			});

			_tellMeButton.Clicked += _benefitsToggle.Toggle;
			_touchHook.Canceled += () => _benefitsToggle.ToggleOff();
			BottomPanel_ShowNew();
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
