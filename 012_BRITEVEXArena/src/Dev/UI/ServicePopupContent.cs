/*
 * Builds the content panel of the service popup and turns its button and checkbox clicks into
 * events for an outside handler: lotto, mega bonus, send logs, boom, and toggles for logs, slow
 * network and the two payment-verify failure modes. Every toggle reports the inverse of the box's
 * Down state, and SetOptions writes the same inverse, so a box that is not Down means the option
 * is on. The test button is found but hidden.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.Arena.Dev.UI
{
	[SceneResource("Popups/ServicePopup/sceneServicePopupContent.object")]
	public class ServicePopupContent : UIControl
	{
		/// <summary>
		/// All events start with an empty handler, so a click raises them safely before anyone
		/// subscribes.
		/// </summary>
		public event Action LottoClicked = () =>{};
		public event Action MegaBonusClicked=() =>{};
		public event Action<bool> ToggleVerifyShouldFailBeforeUpdate = b => { };
		public event Action<bool> ToggleVerifyShouldFailAfterUpdate = b => { };
		public event Action<bool> ToggleLogs = b => { };
		public event Action<bool> ToggleSlowResponse = b => { };
		public event Action SendLogs = () => { };
		public event Action Boom = () => { };

		public ServicePopupContent(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
			// The test button is still looked up in InitializeComponents, so the TestBtn id has to
			// exist in the scene even though the button is hidden.
			_testBtn.Visible = false;
			
			_logsCheckbox.Clicked += LogCheckboxOnClicked;
			_sendLogsBtn.Clicked += SendLogsClicked;
			_paymentsTxt1.Text = "Verify Fail >|";
			_paymentsTxt2.Text = "Verify Fail |<";
			_lottoBtnBtnName.Text = "Lotto";
			_megaBonusBtnBtnName.Text = "MegaBonus";
			_slowResponseLineTxt.Text = "Slow net";

			// As with the other toggles, the raised value is the opposite of Down: a box that
			// reads Down sends false.
			_slowResponseCheckbox.Clicked += () =>  ToggleSlowResponse(!_slowResponseCheckbox.Down);

			_paymentFailedCheckbox1.Clicked += VerifyShouldFailBeforeUpdate;
			_paymentFailedCheckbox2.Clicked += VerifyShouldFailAfterUpdate;

			_lottoBtn.Clicked += () => LottoClicked();
			_megaBonusBtn.Clicked += () => MegaBonusClicked();
			_sendLogsBtnBtnName.Text = "Send logs";
			_boomBtnName.Text = "Boom";
			_boom.Clicked += () => Boom();
		}

		private void SendLogsClicked()
		{
			SendLogs();
		}

		private void LogCheckboxOnClicked()
		{
			// When the logs box reads Down, the handler raises ToggleLogs(false), matching the
			// inversion used by SetOptions.
			ToggleLogs(!_logsCheckbox.Down);
		}

		private void VerifyShouldFailBeforeUpdate()
		{
			ToggleVerifyShouldFailBeforeUpdate(!_paymentFailedCheckbox1.Down);
		}
		private void VerifyShouldFailAfterUpdate()
		{
			ToggleVerifyShouldFailAfterUpdate(!_paymentFailedCheckbox2.Down);
		}

		/// <summary>
		/// SetOptions(true, false) leaves the logs box up, showing logs on, and presses the
		/// slow-network box, showing it off. Calling it raises no events.
		/// </summary>
		public void SetOptions(bool showRunningLog, bool slowInternet)
		{
			_logsCheckbox.Down = !showRunningLog;
			_slowResponseCheckbox.Down = !slowInternet;
			// The two payment boxes take their state from the static DebugPaymentVerifierSettings,
			// not from the parameters, using the same inversion.
			_paymentFailedCheckbox1.Down = !DebugPaymentVerifierSettings.VerifyTransactionFailBeforeUpdate;
			_paymentFailedCheckbox2.Down = !DebugPaymentVerifierSettings.VerifyTransactionFailAfterUpdate;
		}

		protected override void InitializeComponents()
		{
			// Each BtnName label is searched inside its own widget, so every widget lookup must
			// come before its label lookup, and the base call runs last.
			_megaBonusBtn = _sceneObject.FindById<Button>("MegaBonusBtn");
			_lottoBtn = _sceneObject.FindById<Button>("LottoBtn");
			_boom = _sceneObject.FindById<Button>("Boom");
			_testBtn = _sceneObject.FindById<Button>("TestBtn");
			_sendLogsBtn = _sceneObject.FindById<Button>("SendLogsBtn");
			_slowResponseCheckbox = _sceneObject.FindById<CheckBox>("SlowResponseCheckbox");
			_paymentFailedCheckbox2 = _sceneObject.FindById<CheckBox>("PaymentFailedCheckbox2");
			_paymentFailedCheckbox1 = _sceneObject.FindById<CheckBox>("PaymentFailedCheckbox1");
			_logsCheckbox = _sceneObject.FindById<CheckBox>("LogsCheckbox");
			_slowResponseLineTxt = _sceneObject.FindById<TextRendererSceneObject>("SlowResponseLineTxt");
			_paymentsTxt2 = _sceneObject.FindById<TextRendererSceneObject>("PaymentsTxt2");
			_paymentsTxt1 = _sceneObject.FindById<TextRendererSceneObject>("PaymentsTxt1");
			_logsTxt = _sceneObject.FindById<TextRendererSceneObject>("LogsTxt");
			_megaBonusBtnBtnName = _megaBonusBtn.FindById<TextRendererSceneObject>("BtnName");
			_lottoBtnBtnName = _lottoBtn.FindById<TextRendererSceneObject>("BtnName");
			_boomBtnName = _boom.FindById<TextRendererSceneObject>("BtnName");
			_testBtnBtnName = _testBtn.FindById<TextRendererSceneObject>("BtnName");
			_sendLogsBtnBtnName = _sendLogsBtn.FindById<TextRendererSceneObject>("BtnName");
			_slowResponseCheckboxBtnName = _slowResponseCheckbox.FindById<TextRendererSceneObject>("BtnName");
			_paymentFailedCheckbox2BtnName = _paymentFailedCheckbox2.FindById<TextRendererSceneObject>("BtnName");
			_paymentFailedCheckbox1BtnName = _paymentFailedCheckbox1.FindById<TextRendererSceneObject>("BtnName");
			_logsCheckboxBtnName = _logsCheckbox.FindById<TextRendererSceneObject>("BtnName");
			base.InitializeComponents();
		}

		private Button _megaBonusBtn;

		private Button _lottoBtn;

		private Button _boom;

		private Button _testBtn;

		private Button _sendLogsBtn;

		private CheckBox _slowResponseCheckbox;

		private CheckBox _paymentFailedCheckbox2;

		private CheckBox _paymentFailedCheckbox1;

		private CheckBox _logsCheckbox;

		private TextRendererSceneObject _slowResponseLineTxt;

		private TextRendererSceneObject _paymentsTxt2;

		private TextRendererSceneObject _paymentsTxt1;

		private TextRendererSceneObject _logsTxt;

		private TextRendererSceneObject _megaBonusBtnBtnName;

		private TextRendererSceneObject _lottoBtnBtnName;

		private TextRendererSceneObject _boomBtnName;

		private TextRendererSceneObject _testBtnBtnName;

		private TextRendererSceneObject _sendLogsBtnBtnName;

		private TextRendererSceneObject _slowResponseCheckboxBtnName;

		private TextRendererSceneObject _paymentFailedCheckbox2BtnName;

		private TextRendererSceneObject _paymentFailedCheckbox1BtnName;

		private TextRendererSceneObject _logsCheckboxBtnName;
	}
}
