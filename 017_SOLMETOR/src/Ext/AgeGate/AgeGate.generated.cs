/*
 * Binds an age-entry screen's scene tree to code. InitializeComponents looks up the mode
 * container, its content, two buttons, the input area, the age edit field and a timer label by id,
 * and forwards button clicks to the public ValidateCommand and ExitCommand delegates. The Mode_*
 * methods push named string events into the state machine of the mode object or of one button.
 * They use fields filled by InitializeComponents, so they need it to have run first.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using SF.Common.Resources;

using SF.Common.UI;

namespace Ext.AgeGate
{
	/// <summary>
	/// group
	///  └sceneControlAgeGate@
	///    └──mode [default]
	///     └───Input text [default]
	///     └───GoUp [default]
	///     └───GoDown [default]
	///     └───NotRequired [default]
	///     └───MaxNumber [default]
	///      └────content [default]
	///       └─────ValidateBtn [button]
	///       └─────inputAge [default]
	///       └─────ExitBtn [button]
	/// </summary>
	[SceneResource("Ext/AgeGate/sceneAgeGate@.object", ScreenConstructor.Persistent)]
	public class AgeGate : SF.Common.UI.UIControl
	{
		private SceneObject _mode;
		private SceneObject _content;
		private Button _validateBtn;
		/// <summary>
		/// Set by the owner of this control; a click with nothing assigned does nothing, because
		/// the click handler checks for null before invoking.
		/// </summary>
		public System.Action ValidateCommand;
		private SceneObject _inputAge;
		private Button _exitBtn;
		public System.Action ExitCommand;

		
		private BitmapTextEdit _ageTxt;
		private BitmapTextSceneObject _timerText;
		/// <summary>
		/// Exposes the edit field so callers can read the typed age; TimerText hands out the timer
		/// label under its TextRendererSceneObject type.
		/// </summary>
		public BitmapTextEdit AgeTxt { get { return _ageTxt; } }
		public TextRendererSceneObject TimerText { get { return _timerText; } }
		
		public AgeGate (SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base (rootSceneObject, contentManager)
		{
		}

		/// <summary>
		/// Lookups are nested: content is searched inside mode, the buttons and input area inside
		/// content, and the two text objects inside the input area, so each line depends on an
		/// object found by an earlier one and the order must stay. The base call comes last, after
		/// every field is filled.
		/// </summary>
		protected override void InitializeComponents()
		{
			_mode = _sceneObject.FindById<SceneObject> ("Mode");
			_content = _mode.FindById<SceneObject> ("Content");
			_validateBtn = _content.FindById<Button> ("ValidateBtn");
			// The lambda reads ValidateCommand when the click happens, so the delegate can be
			// assigned or replaced after initialization and still be used.
			_validateBtn.Clicked += () => { if (ValidateCommand != null) { ValidateCommand(); } };
			_inputAge = _content.FindById<SceneObject> ("InputAge");
			_exitBtn = _content.FindById<Button> ("ExitBtn");
			_exitBtn.Clicked += () => { if (ExitCommand != null) { ExitCommand(); } };
			_ageTxt = _inputAge.FindById<BitmapTextEdit> ("AgeTxt");
			_timerText = _inputAge.FindById<BitmapTextSceneObject> ("TimerText");
			base.InitializeComponents();
		}

		/// <summary>
		/// The event string must match a transition defined on the mode object's state machine in
		/// the scene; the other Mode_* methods differ only in the string they send.
		/// </summary>
		public void Mode_InputText ()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string> ("input_text"));
		}
		
		public void Mode_InputTextGoUp ()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string> ("input_text_go_up"));
		}
		
		public void Mode_InputTextGoDown ()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string> ("input_text_go_down"));
		}
		
		public void Mode_NotRequired ()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string> ("not_required"));
		}
		
		public void Mode_MaxNumber ()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string> ("max_number"));
		}
		
		/// <summary>
		/// Buttons take their own events, "up" and "dis", sent to the button's state machine rather
		/// than to the mode object.
		/// </summary>
		public void Mode_Content_ValidateBtn_Up ()
		{
			_validateBtn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void Mode_Content_ValidateBtn_Dis ()
		{
			_validateBtn.StateMachine.SendEvent(new ParamEvent<string> ("dis"));
		}
		public void Mode_Content_ExitBtn_Up ()
		{
			_exitBtn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void Mode_Content_ExitBtn_Dis ()
		{
			_exitBtn.StateMachine.SendEvent(new ParamEvent<string> ("dis"));
		}
	}
}
