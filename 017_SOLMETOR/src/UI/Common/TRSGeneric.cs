/*
 * Wraps a dialog scene with close, OK and TRS buttons and exposes one method per state-machine
 * event of its parts. InitializeComponents looks up each child by id, some of them nested: the VIP
 * and boosted labels sit under TRSMode2, the button background under the OK button, and TRSMode
 * with its own VIP label under the TRS button. Clicks are forwarded to the public CloseCommand,
 * OkCommand and TrsCommand actions. The other methods each send one named event string to one
 * child's state machine.
 */
using System;
using SF.Common.UI;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Content;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;

namespace UI.Common {
    [SceneResource("UI/Common/sceneTRSGeneric@.object", ScreenConstructor.Direct)]
	public class TRSGeneric : UIControl
	{
		private Button _closeBtn;
		public Action CloseCommand;
		
		private NinePatchSceneObject _titleBg;
		
		private BitmapTextSceneObject _title1Txt;

		private BitmapTextSceneObject _title0Txt;

		private BitmapTextSceneObject _title2Txt;

		private SceneObject _tRSMode2;
		
		private Button _okBtn;
		public Action OkCommand;
		
		private Button _tRSBtn;
		public Action TrsCommand;

		private SceneObject _vipLabel;

		private SceneObject _boostedLabel;

		private NinePatchSceneObject _btnBg;

		private SceneObject _tRSMode;

		private SceneObject _tRSModeVipLabel;
		
		public TRSGeneric(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		public SceneObject TrsMode { get { return _tRSMode; } }

		public SceneObject TrsButtonMode {
			get {
				return _tRSMode2;
			}
		}

		public SceneObject TrsButton {
			get {
				return _tRSBtn;
			}
		}
		
		/// <summary>
		/// This method is async void, so callers cannot await it. The TRS button is hidden, then
		/// made visible again once GameTimer.Wait(500, FramePulse) completes. If it is called again
		/// before the wait ends, the first wait to finish makes the button visible.
		/// </summary>
		public async void Prepare() {
			_tRSBtn.Visible = false;
			await GameTimer.Wait(500, FramePulse);
			_tRSBtn.Visible = true;
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			// The handler reads CloseCommand on each click, so the command can be assigned or
			// replaced after initialization. While the command is null, a click does nothing.
			_closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

			_title1Txt = _sceneObject.FindById<BitmapTextSceneObject>("Title1Txt");

			_title0Txt = _sceneObject.FindById<BitmapTextSceneObject>("Title0Txt");

			_title2Txt = _sceneObject.FindById<BitmapTextSceneObject>("Title2Txt");

			_tRSMode2 = _sceneObject.FindById<SceneObject>("TRSMode2");

			_okBtn = _sceneObject.FindById<Button>("OkBtn");
			_okBtn.Clicked += () => { if (OkCommand != null) OkCommand(); };

			_tRSBtn = _sceneObject.FindById<Button>("TRSBtn");
			_tRSBtn.Clicked += () => { if (TrsCommand != null) TrsCommand(); };

			// VipLabel and BoostedLabel are searched inside TRSMode2 rather than the root, so
			// TRSMode2 must be found first. A second object with the id VipLabel lives under
			// TRSMode and is fetched separately.
			_vipLabel = _tRSMode2.FindById<SceneObject>("VipLabel");

			_boostedLabel = _tRSMode2.FindById<SceneObject>("BoostedLabel");

			_btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");

			// TRSMode is found inside the TRS button, and the next lookup searches it for its own
			// VipLabel.
			_tRSMode = _tRSBtn.FindById<SceneObject>("TRSMode");

			_tRSModeVipLabel = _tRSMode.FindById<SceneObject>("VipLabel");
			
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
		/// The TRSMode2_* and TRSBtn_TRSMode_* methods send the same tier names, except that no_trs
		/// goes only to TRSMode2. They target different state machines: TRSMode2 found from the
		/// root, and TRSMode nested in the TRS button.
		/// </summary>
		public void TRSMode2_NoTrs()
		{
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));
		}
		
		public void TRSMode2_Bronze()
		{
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
		}
		
		public void TRSMode2_Silver()
		{
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("silver"));
		}
		
		public void TRSMode2_Gold()
		{
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("gold"));
		}
		
		public void TRSMode2_Platinum()
		{
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
		}
		
		public void TRSMode2_Diamond()
		{
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
		}

		public void TRSMode2_RoyalDiamond() {
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
		}

		public void TRSMode2_BlackDiamond() {
			_tRSMode2.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
		}

		/// <summary>
		/// Drives the VipLabel under TRSMode2. The TRSBtn_TRSMode_VipLabel_* methods drive the
		/// separate VipLabel under the TRS button.
		/// </summary>
		public void TRSMode2_VipLabel_Hide()
		{
			_vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}
		
		public void TRSMode2_VipLabel_Show()
		{
			_vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}
		
		public void TRSMode2_BoostedLabel_NoBoosted()
		{
			_boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));
		}
		
		public void TRSMode2_BoostedLabel_Boosted()
		{
			_boostedLabel.StateMachine.SendEvent(new ParamEvent<string>("boosted"));
		}
		
		public void OkBtn_Up()
		{
			_okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void TRSBtn_Up()
		{
			_tRSBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void TRSBtn_Dis()
		{
			_tRSBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
		
		/// <summary>
		/// hide_button is a state event distinct from dis. Prepare changes Visible directly and
		/// does not use these events.
		/// </summary>
		public void TRSBtn_HideButton()
		{
			_tRSBtn.StateMachine.SendEvent(new ParamEvent<string>("hide_button"));
		}
		
		public void TRSBtn_TRSMode_Bronze()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
		}
		
		public void TRSBtn_TRSMode_Silver()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
		}
		
		public void TRSBtn_TRSMode_Gold()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
		}
		
		public void TRSBtn_TRSMode_Platinum()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
		}
		
		public void TRSBtn_TRSMode_Diamond()
		{
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
		}

		public void TRSBtn_TRSMode_RoyalDiamond() {
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
		}

		public void TRSBtn_TRSMode_BlackDiamond() {
			_tRSMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));
		}

		public void TRSBtn_TRSMode_VipLabel_Hide()
		{
			_tRSModeVipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}
		
		public void TRSBtn_TRSMode_VipLabel_Show()
		{
			_tRSModeVipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}
    }
}
