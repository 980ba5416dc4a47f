/*
 * Shows the contest-win popup. InitializeComponents looks up the scene children by id, and the
 * constructor body relies on those fields already being set when it wires the close button, the
 * button label and the thanks click. WithData writes the rank, prize and contest name, then
 * AlignText centres the coin icon and prize text as one group. Closing with the thanks button
 * returns CloseAndShare when the share checkbox is down, and Close otherwise. The intro's Show is
 * handed to the device behaviour as a callback.
 */
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using SF.Common.Utils;
using Evtero.Ext;

namespace BRITEVEX.Shared.Tournamania.Views
{
	[SceneResource("Tournamania/sceneTournamaniaWinnerPopup@.object", ScreenConstructor.Landscape)]
	public class TournamentWonPopup : Popup<SharingPopupResult>
	{
		private readonly TournamaniaPopupBehavior _deviceBehavior;
		private TextRendererSceneObject _shareLabelTxt;
		private Button _thanksBtn;
		private TextRendererSceneObject _line1Txt;
		private TextRendererSceneObject _line2Txt;
		private TextRendererSceneObject _rankTxt;
		private TextRendererSceneObject _line4Txt;
		private TextRendererSceneObject _prizeTxt;
		private SceneObject _intro;
		private SceneObject _coinIcon;
		private CheckBox _shareCheckBox;
		private Button _closeBtn;
		private TextRendererSceneObject _btnName;
		private TextRendererSceneObject _introTxt;

		public TournamentWonPopup(SceneObject rootSceneObject, TournamaniaPopupBehavior deviceBehavior, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
			HandleCloseButton(_closeBtn);
			_deviceBehavior = deviceBehavior;
			_deviceBehavior.DisplayIosCaution(Intro_Show);
			_btnName.Text = "THANKS";
			_thanksBtn.Clicked += MainBtnOnClicked;
		}

		private void MainBtnOnClicked()
		{
			if (_shareCheckBox.Down)
			{
				DoClose(SharingPopupResult.CloseAndShare);
			}
			else
			{
				DoClose(SharingPopupResult.Close);
			}
		}

		public TournamentWonPopup WithData(HistoryItemLight winInfo)
		{
			_rankTxt.Text = "#" + winInfo.rank.ToCommaSeparatedString();
			_prizeTxt.Text = winInfo.amount.ToCommaSeparatedString();
			_line1Txt.Text = winInfo.contestName + " has ended";
			
			AlignText();

			return this;
		}

		/// <summary>
		/// The coin and prize text are measured at their scaled widths and shifted together so that
		/// their combined span is centred in the root's width. For example, a root 800 wide with a
		/// coin 50 wide and text 150 wide puts the coin's left edge at 300; with the coin at 100
		/// and the root at 0, both move right by 200. The offset is relative to the coin's current
		/// X, so calling it again with the same text moves nothing.
		/// </summary>
		private void AlignText()
		{
			
			float coinWidth = _coinIcon.Size.Width * _coinIcon.TransformModel.Scale.X;
			float rank3TextWidth = _prizeTxt.TextLineRenderer.TextBounds.Width * _prizeTxt.TransformModel.Scale.X;
			float dwStreakValuesAndIconWidth = coinWidth + rank3TextWidth;
			
			float baseWidth = _sceneObject.Size.Width;
			Vector2D offset = new Vector2D((baseWidth - dwStreakValuesAndIconWidth) / 2f 
				-_coinIcon.TransformModel.Position.X 
				-_sceneObject.TransformModel.Position.X,
				0);
		
			_prizeTxt.TransformModel.Position = Vector2D.Add(_prizeTxt.TransformModel.Position, offset);
			_coinIcon.TransformModel.Position = Vector2D.Add(_coinIcon.TransformModel.Position, offset);
		}

		public void Intro_Hide()
		{
			_intro.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}

		public void Intro_Show()
		{
			_intro.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}

		/// <summary>
		/// _btnName is found inside the thanks button and _introTxt inside the intro, so those two
		/// parents must be looked up before their children. The base initializer runs last.
		/// </summary>
		protected override void InitializeComponents()
		{
			_shareLabelTxt = _sceneObject.FindById<TextRendererSceneObject>("ShareLabelTxt");
			_thanksBtn = _sceneObject.FindById<Button>("ThanksBtn");
			_line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
			_line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
			_rankTxt = _sceneObject.FindById<TextRendererSceneObject>("RankTxt");
			_line4Txt = _sceneObject.FindById<TextRendererSceneObject>("Line4Txt");
			_prizeTxt = _sceneObject.FindById<TextRendererSceneObject>("PrizeTxt");
			_intro = _sceneObject.FindById<SceneObject>("intro");
			_coinIcon = _sceneObject.FindById<SceneObject>("CoinIcon");
			_shareCheckBox = _sceneObject.FindById<CheckBox>("ShareCheckBox");
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_btnName = ((SceneObject)_thanksBtn).FindById<TextRendererSceneObject>("BtnName");
			_introTxt = _intro.FindById<TextRendererSceneObject>("IntroTxt");

			base.InitializeComponents();
		}

	}
}
