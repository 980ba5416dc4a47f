/*
 * Wraps the lobby scene resource as a UI control. InitializeComponents looks up the named child
 * objects once, hooks four button clicks to public Action callbacks, and creates the string data
 * model. After that, callers drive the scene in two ways: by setting LobbyModel properties, which
 * store strings under braced keys in the base Model, and by calling the methods in the States
 * region, each of which sends one fixed event name to one child's state machine. A few properties
 * hand out child objects, such as the hourly bonus button and the coin animation place. Every
 * state method and exposed child depends on InitializeComponents having run first, because the
 * fields start out null.
 */
using SOLMETOR.Resources.Core;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using System;
using System.Collections.Generic;

namespace UI.Lobby {
	[SceneResource("UI/Lobby/sceneLobby@.object", ScreenConstructor.Manual)]
	public class Lobby : UIControl {
		
		/// <summary>
		/// Child scene objects found by id, assigned only in InitializeComponents; until it runs
		/// they are null, and any state method called earlier throws a NullReferenceException.
		/// </summary>
		private SceneObject _bgContainer;
		private SceneObject _eventContainer0;
		private SceneObject _scrollArea;
		private SceneObject _eQ2Bg;
		private SceneObject _eventContainer1;
		private SceneObject _eventContainer2;
		private SceneObject _bannerContainer;
		private SceneObject _eventContainer3;
		private Button _giftsBtn;
		/// <summary>
		/// Set by the owner to react to a gifts button click. The click handler reads this field
		/// when the click fires, not when the handler is attached, so it can be assigned or
		/// replaced after InitializeComponents; while it is null a click does nothing.
		/// </summary>
		public Action GiftsCommand;
		private SceneObject _boostedLabel;
		private SceneObject _notification;
		private SceneObject _eventContainer4;
		private SceneObject _hourlyBonusContainer;
		private SceneObject _eventContainer5;
		private SceneObject _bgSoundContainer;
		private SceneObject _gameBtnClickedSound;
		private SceneObject _eventContainer6;
		private SceneObject _eQ2;
		private SceneObject _backlight;
		private BitmapTextSceneObject _notificationText;
		private Button _hourlyBonus;
		/// <summary>
		/// Same pattern as GiftsCommand, invoked from the Clicked event of the hourly bonus button.
		/// </summary>
		public Action HourlybonusCommand;
		private StreamingSceneObject _bgSound;
		private SceneObject _leftArrow;
		private SceneObject _rightArrow;
		private Button _eQ2Btn;
		/// <summary>
		/// Same pattern as GiftsCommand, invoked from the Clicked event of the EQ2 button found
		/// under _eQ2.
		/// </summary>
		public Action Eq2Command;
		private SceneObject _hourlyBonusBacklight;
		private SceneObject _steps;
		private SceneObject _coinAnimationPlace;
		private Button _turboBtn;
		/// <summary>
		/// Same pattern as GiftsCommand, invoked from the Clicked event of the turbo button, which
		/// is found inside the hourly bonus button.
		/// </summary>
		public Action TurboCommand;
		private BitmapTextSceneObject _collectionsCountText;
		private BitmapTextSceneObject _prizeText;
		private BitmapTextSceneObject _hourPowerText;
		private SceneObject _mainScreen;
		/// <summary>
		/// Holds every object FindAllById returns for the id TimerText under the hourly bonus
		/// button, so that id can appear more than once there and code writing the timer has a
		/// collection to go through rather than one text object.
		/// </summary>
		private IReadOnlyCollection<BitmapTextSceneObject> _hourlyBonusTimerText;
		private IReadOnlyCollection<BitmapTextSceneObject> _hourlyBonusHourlyBonusValue2Text;
		private BitmapTextSceneObject _hourlyBonusValueText;
		private SceneObject _boost;
		private SceneObject _boostModes;
		private BitmapTextSceneObject _boostDaysCountText;
		private BitmapTextSceneObject _lastDayText;

		/// <summary>
		/// String view model tied to this Lobby. Each property passes a fixed braced key to the
		/// base Model's Get or Set and does nothing else. The stored entry is therefore chosen by
		/// the key text, not by the property name.
		/// </summary>
		public class LobbyModel : SOLMETOR.Resources.Core.Model {
			public LobbyModel(Lobby sceneObject) : base(sceneObject) { }

			/// <summary>
			/// Keys are static readonly and shared by every LobbyModel instance. Editing a key
			/// string changes which entry both the getter and setter use.
			/// </summary>
			private static readonly string NotificationKey = "{Notification}";
			public string Notification {
				get { return Get(NotificationKey); }
				set { Set(NotificationKey, value); }
			}

			private static readonly string HourlyBonusValueKey = "{HourlyBonusValue}";
			public string HourlyBonusValue {
				get { return Get(HourlyBonusValueKey); }
				set { Set(HourlyBonusValueKey, value); }
			}

			private static readonly string BoostDaysCountKey = "{BoostDaysCount}";
			public string BoostDaysCount {
				get { return Get(BoostDaysCountKey); }
				set { Set(BoostDaysCountKey, value); }
			}

			private static readonly string HourlyBonusTimerKey = "{HourlyBonusTimer}";
			public string HourlyBonusTimer {
				get { return Get(HourlyBonusTimerKey); }
				set { Set(HourlyBonusTimerKey, value); }
			}

			private static readonly string PrizeKey = "{Prize}";
			public string Prize {
				get { return Get(PrizeKey); }
				set { Set(PrizeKey, value); }
			}

			/// <summary>
			/// HR follows the same pattern as the other properties, under the key {HR}.
			/// </summary>
			private static readonly string HRKey = "{HR}";
			public string HR {
				get { return Get(HRKey); }
				set { Set(HRKey, value); }
			}

			private static readonly string CollectionsCountKey = "{CollectionsCount}";
			public string CollectionsCount {
				get { return Get(CollectionsCountKey); }
				set { Set(CollectionsCountKey, value); }
			}			
		}

		/// <summary>
		/// Created near the end of InitializeComponents, so it is null before that call.
		/// </summary>
		public LobbyModel DataModel;

		public Lobby(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

		/// <summary>
		/// Lookups run parent before child. Nested searches such as _backlight under _giftsBtn,
		/// _steps under _hourlyBonus, and _boostModes under _boost use fields assigned earlier in
		/// this method. Moving a line above its parent's lookup would call FindById on a null field
		/// and throw.
		/// </summary>
		protected override void InitializeComponents() {
			_bgContainer = _sceneObject.FindById<SceneObject>("BgContainer");
			_eventContainer0 = _sceneObject.FindById<SceneObject>("EventContainer0");
			_scrollArea = _sceneObject.FindById<SceneObject>("ScrollArea");
			_eQ2Bg = _sceneObject.FindById<SceneObject>("EQ2Bg");
			_eventContainer1 = _sceneObject.FindById<SceneObject>("EventContainer1");
			_eventContainer2 = _sceneObject.FindById<SceneObject>("EventContainer2");
			_bannerContainer = _sceneObject.FindById<SceneObject>("BannerContainer");
			_eventContainer3 = _sceneObject.FindById<SceneObject>("EventContainer3");
			_giftsBtn = _sceneObject.FindById<Button>("GiftsBtn");
			_giftsBtn.Clicked += ()=>
			{
				if (GiftsCommand != null)
				{
					GiftsCommand();
				}
			};
			_boostedLabel = _sceneObject.FindById<SceneObject>("BoostedLabel");
			_notification = _sceneObject.FindById<SceneObject>("Notification");
			_eventContainer4 = _sceneObject.FindById<SceneObject>("EventContainer4");
			_hourlyBonusContainer = _sceneObject.FindById<SceneObject>("HourlyBonusContainer");
			_eventContainer5 = _sceneObject.FindById<SceneObject>("EventContainer5");
			_bgSoundContainer = _sceneObject.FindById<SceneObject>("BgSoundContainer");
			_gameBtnClickedSound = _sceneObject.FindById<SceneObject>("GameBtnClickedSound");
			_eventContainer6 = _sceneObject.FindById<SceneObject>("EventContainer6");
			_eQ2 = _sceneObject.FindById<SceneObject>("EQ2");
			// Searched under the gifts button. A second Backlight is looked up under the hourly
			// bonus button into _hourlyBonusBacklight, so each pair of backlight show/hide methods
			// reaches its own object.
			_backlight = _giftsBtn.FindById<SceneObject>("Backlight");
			_notificationText = _notification.FindById<BitmapTextSceneObject>("NotificationText");
			_hourlyBonus = _hourlyBonusContainer.FindById<Button>("HourlyBonus");
			_hourlyBonus.Clicked += () =>
			{
				if (HourlybonusCommand != null)
				{
					HourlybonusCommand();
				}
			};
			// BgSound is looked up under BgSoundContainer here. The Sound property searches for
			// the same id from the root instead.
			_bgSound = _bgSoundContainer.FindById<StreamingSceneObject>("BgSound");
			_leftArrow = _eQ2.FindById<SceneObject>("LeftArrow");
			_rightArrow = _eQ2.FindById<SceneObject>("RightArrow");
			_eQ2Btn = _eQ2.FindById<Button>("EQ2Btn");
			_eQ2Btn.Clicked += ()=>
			{
				if (Eq2Command != null)
				{
					Eq2Command();
				}
			};
			_hourlyBonusBacklight = _hourlyBonus.FindById<SceneObject>("Backlight");
			_steps = _hourlyBonus.FindById<SceneObject>("Steps");
			_coinAnimationPlace = _hourlyBonus.FindById<SceneObject>("CoinAnimationPlace");
			// The turbo button is found from _hourlyBonus. Its state events and its click callback
			// therefore belong to an object nested inside the hourly bonus button.
			_turboBtn = _hourlyBonus.FindById<Button>("TurboBtn");
			_turboBtn.Clicked += ()=>
			{
				if (TurboCommand != null)
				{
					TurboCommand();
				}
			};
			_collectionsCountText = _hourlyBonus.FindById<BitmapTextSceneObject>("CollectionsCountText");
			_prizeText = _hourlyBonus.FindById<BitmapTextSceneObject>("PrizeText");
			_hourPowerText = _hourlyBonus.FindById<BitmapTextSceneObject>("HourPowerText");
			// _mainScreen is found under the EQ2 button, which was itself found under _eQ2 a few
			// lines earlier.
			_mainScreen = _eQ2Btn.FindById<SceneObject>("MainScreen");
			_hourlyBonusTimerText = _hourlyBonus.FindAllById<BitmapTextSceneObject>("TimerText");
			_hourlyBonusHourlyBonusValue2Text = _hourlyBonus.FindAllById<BitmapTextSceneObject>("HourlyBonusValue2Text");
			// HourlyBonusValueText, Boost and, through Boost, BoostModes are searched under
			// _steps. This makes the Steps object the parent chain for the boost text fields found
			// next.
			_hourlyBonusValueText = _steps.FindById<BitmapTextSceneObject>("HourlyBonusValueText");
			_boost = _steps.FindById<SceneObject>("Boost");
			_boostModes = _boost.FindById<SceneObject>("BoostModes");
			_boostDaysCountText = _boostModes.FindById<BitmapTextSceneObject>("BoostDaysCountText");
			_lastDayText = _boostModes.FindById<BitmapTextSceneObject>("LastDayText");
			// DataModel is non-null from this point on, including while base.InitializeComponents
			// runs.
			DataModel = new LobbyModel(this);
			base.InitializeComponents();
		}

		/// <summary>
		/// Returns the parent of the hourly bonus button, not the button. HourlyBonusBtn returns
		/// the button itself.
		/// </summary>
		public SceneObject HourlyBonus
		{
			get { return _hourlyBonus.Parent; }
		}

		public Button TurboBtn
		{
			get { return _turboBtn; }
		}

		public SceneObject HourlyBonusBtn
		{
			get { return _hourlyBonus; }
		}

		public SceneObject GiftBtn
		{
			get { return _giftsBtn; }
		}

		public SceneObject CoinAnimationPlace
		{
			get { return _coinAnimationPlace; }
		}

		/// <summary>
		/// Exposes the same Steps object that the HourlyBonusContainer_HourlyBonus_Steps_ methods
		/// send events to.
		/// </summary>
		public SceneObject HBSteps
		{
			get { return _steps; }
		}

		/// <summary>
		/// Plain auto-property with no backing logic. Nothing in this class reads or writes it, so
		/// its value is whatever callers store.
		/// </summary>
		public bool IsAnimationPlaying { get; set; }

		/// <summary>
		/// Runs a new FindById from the root scene object on every read, instead of returning the
		/// _bgSound field found under BgSoundContainer.
		/// </summary>
		public StreamingSceneObject Sound
		{
			get
			{
				return _sceneObject.FindById<StreamingSceneObject>("BgSound");
			}
		}

		#region States

		/// <summary>
		/// Every method in this region sends a ParamEvent&lt;string&gt; carrying one fixed event
		/// name to a single child's StateMachine. What the event does is decided by that object's
		/// state machine, and the name must match it exactly.
		/// </summary>
		public void EQ2Bg_Hide()
		{
			_eQ2Bg.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
		}

		public void EQ2Bg_Show()
		{
			_eQ2Bg.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show"));
		}

		/// <summary>
		/// Sent to the button's own state machine. This is the same Button whose Clicked event
		/// invokes GiftsCommand; its Backlight child gets separate events below.
		/// </summary>
		public void GiftsBtn_Up()
		{
			_giftsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		public void GiftsBtn_UpFConnect()
		{
			_giftsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up_f_connect"));
		}

		public void GiftsBtn_GiftAnimation()
		{
			_giftsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("gift_animation"));
		}

		public void GiftsBtn_NoGift()
		{
			_giftsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("no_gift"));
		}

		public void GiftsBtn_Down()
		{
			_giftsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("down"));
		}

		public void GiftsBtn_DownFConnect()
		{
			_giftsBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("down_f_connect"));
		}

		/// <summary>
		/// Targets _backlight, the Backlight under the gifts button, not the gifts button itself.
		/// </summary>
		public void GiftsBtn_Backlight_HideBacklight()
		{
			_backlight.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_backlight"));
		}

		public void GiftsBtn_Backlight_ShowBacklight()
		{
			_backlight.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_backlight"));
		}

		public void BoostedLabel_NoBoosted()
		{
			_boostedLabel.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("no_boosted"));
		}

		public void BoostedLabel_Boosted()
		{
			_boostedLabel.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("boosted"));
		}

		/// <summary>
		/// The three notification events target the Notification object, not the NotificationText
		/// found inside it.
		/// </summary>
		public void Notification_HideNotification()
		{
			_notification.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_notification"));
		}

		public void Notification_ShowSmall()
		{
			_notification.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_small"));
		}

		public void Notification_ShowLarge()
		{
			_notification.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_large"));
		}

		/// <summary>
		/// Methods named HourlyBonusContainer_HourlyBonus_ with no further segment target
		/// _hourlyBonus, the button. They do not target the container that the HourlyBonus property
		/// returns.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_TooltipHide()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("tooltip_hide"));
		}

		public void HourlyBonusContainer_HourlyBonus_TooltipAfterBonus()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("tooltip_after_bonus"));
		}

		public void HourlyBonusContainer_HourlyBonus_TooltipBeforeBonus()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("tooltip_before_bonus"));
		}

		public void HourlyBonusContainer_HourlyBonus_TooltipTurbo()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("tooltip_turbo"));
		}

		public void HourlyBonusContainer_HourlyBonus_TooltipEq2()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("tooltip_eq2"));
		}

		public void HourlyBonusContainer_HourlyBonus_BoostOff()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("boost_off"));
		}

		public void HourlyBonusContainer_HourlyBonus_BoostOn()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("boost_on"));
		}

		public void HourlyBonusContainer_HourlyBonus_Progress()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("progress"));
		}

		public void HourlyBonusContainer_HourlyBonus_Animation()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("animation"));
		}

		public void HourlyBonusContainer_HourlyBonus_Up()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		/// <summary>
		/// The event name transitin_to_up2 is sent exactly as written. Changing it here without
		/// changing the state machine's event would leave the event unmatched.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_TransitinToUp2()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("transitin_to_up2"));
		}

		public void HourlyBonusContainer_HourlyBonus_Up2()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up2"));
		}

		public void HourlyBonusContainer_HourlyBonus_Down()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("down"));
		}

		public void HourlyBonusContainer_HourlyBonus_Down2()
		{
			_hourlyBonus.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("down2"));
		}

		/// <summary>
		/// Goes to the Backlight found under _hourlyBonus, which is a different object from the
		/// gifts button's _backlight.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_Backlight_HideBacklight()
		{
			_hourlyBonusBacklight.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_backlight"));
		}

		public void HourlyBonusContainer_HourlyBonus_Backlight_ShowBacklight()
		{
			_hourlyBonusBacklight.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_backlight"));
		}

		/// <summary>
		/// The Steps events form a sequence. It starts with show_0parts, then has a blinking and a
		/// steady event for each count from 1 to 4, and ends with show_blinking_5parts. The caller
		/// sends whichever one fits the current step.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_Steps_Show0parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_0parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_ShowBlinking1part()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_blinking_1part"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Show1part()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_1part"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_ShowBlinking2parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_blinking_2parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Show2parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_2parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_ShowBlinking3parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_blinking_3parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Show3parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_3parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_ShowBlinking4parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_blinking_4parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Show4parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_4parts"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_ShowBlinking5parts()
		{
			_steps.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_blinking_5parts"));
		}

		/// <summary>
		/// These two methods send only to _boost. The BoostModes methods below send only to
		/// _boostModes, which is nested under Boost.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_Default()
		{
			_boost.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("default"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_Changing()
		{
			_boost.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("changing"));
		}

		/// <summary>
		/// Off, day, ready, lock and unlock are separate events on _boostModes, the object that
		/// also holds BoostDaysCountText and LastDayText.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostOff()
		{
			_boostModes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bonus_boost_off"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostDay()
		{
			_boostModes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bonus_boost_day"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostReady()
		{
			_boostModes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bonus_boost_ready"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostLock()
		{
			_boostModes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bonus_boost_lock"));
		}

		public void HourlyBonusContainer_HourlyBonus_Steps_Boost_BoostModes_BonusBoostUnlock()
		{
			_boostModes.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bonus_boost_unlock"));
		}

		/// <summary>
		/// hide and hide_anim are different event names sent to the same turbo button state
		/// machine.
		/// </summary>
		public void HourlyBonusContainer_HourlyBonus_TurboBtn_Hide()
		{
			_turboBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
		}

		public void HourlyBonusContainer_HourlyBonus_TurboBtn_Up()
		{
			_turboBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		public void HourlyBonusContainer_HourlyBonus_TurboBtn_HideAnim()
		{
			_turboBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_anim"));
		}

		/// <summary>
		/// The click sound is started and stopped by events sent to the GameBtnClickedSound object,
		/// not by calls on a sound API.
		/// </summary>
		public void GameBtnClickedSound_Stop()
		{
			_gameBtnClickedSound.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("stop"));
		}

		public void GameBtnClickedSound_Play()
		{
			_gameBtnClickedSound.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("play"));
		}

		/// <summary>
		/// Sent to _eQ2 itself. The arrows and the EQ2 button below are its children, each with its
		/// own state machine.
		/// </summary>
		public void EQ2_Hide()
		{
			_eQ2.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
		}

		public void EQ2_Show()
		{
			_eQ2.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show"));
		}

		/// <summary>
		/// Each arrow gets its own show_arrow and hide_arrow events, separate from the events
		/// EQ2_Show and EQ2_Hide send to _eQ2.
		/// </summary>
		public void EQ2_LeftArrow_ShowArrow()
		{
			_leftArrow.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_arrow"));
		}

		public void EQ2_LeftArrow_HideArrow()
		{
			_leftArrow.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_arrow"));
		}

		public void EQ2_RightArrow_ShowArrow()
		{
			_rightArrow.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_arrow"));
		}

		public void EQ2_RightArrow_HideArrow()
		{
			_rightArrow.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_arrow"));
		}

		/// <summary>
		/// Only the up event goes to the EQ2 button from here. Its clicks reach callers through
		/// Eq2Command.
		/// </summary>
		public void EQ2_EQ2Btn_Up()
		{
			_eQ2Btn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
		}

		#endregion

	}
}
