/*
 * Drives the body of one tab in the friends/leaders popup. It finds its widgets in the loaded
 * scene and forwards button clicks as its own events. It switches the window frame between states
 * by sending named events to the frame's state machine. SetData either builds a scrolling list
 * from the items or, for a null or empty array, shows the error or no-friends state, and
 * RefreshData later invalidates that list. The popup creates two instances of this class, one per
 * tab, so which widgets matter depends on the state the frame is put in.
 */
using System;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.MVC;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.UI.ModelView;
using ContentSystem.Scenes;
using SF.Common.Network;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Utils;
using BRITEVEX.Shared.Analytics;
using System.Collections.Generic;
using Evtero.Ext;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
	[SceneResource("Popups/GiftsFriends/sceneFriendsContent3x2.object", ScreenConstructor.Auto)]
	public class FriendsContent : UIControl
	{
		/// <summary>
		/// Kept so SetData can create the list row controls when it builds the scroll.
		/// </summary>
		private readonly UIFactory _uiFactory;
		/// <summary>
		/// Assigned only by SetData for a non-empty array and only once the await completes; it
		/// stays null otherwise.
		/// </summary>
		private TableView _scroll;
		private SceneObject _windowFrame;
		private Button _nextBtn;
		private TextRendererSceneObject _titleText;
		private TextRendererSceneObject _line3Txt;
		private TextRendererSceneObject _line0Txt;
		private TextRendererSceneObject _t1;
		private TextRendererSceneObject _line1Txt;
		private TextRendererSceneObject _fiendsText;
		private TextRendererSceneObject _t2;
		private Button _inviteBtn;
		private TextRendererSceneObject _line1lTxt;
		private TextRendererSceneObject _t3;
		private SceneObject _scrollBarContainer;
		private Button _noFriendsBtn;
		private Button _connectBtn;
		private Button _okBtn;
		private SceneObject _preloader;
		private SceneObject _placeItem;
		private IReadOnlyCollection<TextRendererSceneObject> _windowFrameTitleTxt;
		private IReadOnlyCollection<TextRendererSceneObject> _windowFrameLine2Txt;
		private TextRendererSceneObject _nextBtnBtnName;
		private TextRendererSceneObject _inviteBtnBtnName;
		private TextRendererSceneObject _noFriendsBtnBtnName;
		private TextRendererSceneObject _connectBtnBtnName;
		private TextRendererSceneObject _okBtnBtnName;

		/// <summary>
		/// Each event starts with an empty handler, so it can be raised without a null check even
		/// when nobody has subscribed.
		/// </summary>
		public event Action Close = () => {};
		public event Action InviteClicked = () => {};
		public event Action ConnectToFbClicked = () => {};
		public event Action GivePermissionsClicked = () => {};

		/// <summary>
		/// The constructor body reads the button fields, so InitializeComponents must already have
		/// filled them in by the time this runs.
		/// </summary>
		public FriendsContent(SceneObject rootSceneObject, UIFactory uiFactory, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) {
			_uiFactory = uiFactory;
			_connectBtn.Clicked += () => {
				ConnectToFbClicked();
			};
			_nextBtn.Clicked += () => {
				GivePermissionsClicked();
			};
			_inviteBtn.Clicked += () => {
				InviteClicked();
			};
			// The no-friends button and the invite button both raise the same InviteClicked event.
			_noFriendsBtn.Clicked += () => {
				InviteClicked();
			};
			_okBtn.Clicked += () => {
				Close();
			};
			// The OK button, the only source of Close in this class, starts hidden.
			_okBtn.Visible = false;
		}

		/// <summary>
		/// Because this is async void, callers cannot await it or catch its exceptions, and the
		/// state change lands after the call returns. K is the row control type and T the item
		/// model. Example: an array of 5 friends builds a 5-row scroll, with
		/// WindowFrame_ShowScrollBar passed to CreateScroll as its callback. A null array shows the
		/// error state and an empty one the no-friends state.
		/// </summary>
		public async void SetData<T, K>(T[] friends) where K : IDataView<T>, IScrollItem, IDisposableOwner {
			if (friends != null && friends.Length > 0) {
				_scroll = await MvcUtils.CreateScroll<K, T>(new SimpleListModel<T>(friends), _uiFactory, _placeItem, _scrollBarContainer, ContentManager,
				                                            WindowFrame_ShowScrollBar);
				return;
			}
            
			// Switches to the game thread environment before sending frame state events. The list
			// path returns earlier and never reaches this switch.
			await SwitchContext.To(Game.Platform.GameThreadEnvironment);
			if (friends == null) {
				WindowFrame_ShowError();
			} else if (friends.Length == 0) {
				WindowFrame_ShowNoFriends();
			}
		}

		/// <summary>
		/// Requires an earlier SetData call with a non-empty array whose scroll has finished
		/// building; otherwise _scroll is null. The popup calls this after a gift has been sent to
		/// a friend.
		/// </summary>
		public void RefreshData() {
			_scroll.DataModel.Invalidate();
		}

		/// <summary>
		/// Each WindowFrame_ method sends a named event to the frame's state machine, and the name
		/// must match an event that the scene's state machine handles.
		/// </summary>
		public void WindowFrame_ShowScrollBar() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowScrollBar"));
		}

		public void WindowFrame_ShowError() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowError"));
		}

		public void WindowFrame_ShowLeadersSAMode() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowLeadersSAMode"));
		}

		public void WindowFrame_ShowFriendsSAMode() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowFriendsSAMode"));
		}

		public void WindowFrame_ShowFriendsScoreboard() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowFriendsScoreboard"));
		}

		public void WindowFrame_ShowConnectToFb() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowConnectToFb"));
		}

		public void WindowFrame_ShowNoFriends() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowNoFriends"));
		}

		public void WindowFrame_ShowPreloader() {
			_windowFrame.StateMachine.SendEvent(new ParamEvent<string>("ShowPreloader"));
		}

		/// <summary>
		/// The preloader uses lower-case event names, unlike the frame.
		/// </summary>
		public void Preloader_Hide() {
			_preloader.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}

		public void Preloader_Show() {
			_preloader.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}

		/// <summary>
		/// All lookups are rooted at the window frame, except the button labels, which are found
		/// inside each button. FindAllById returns every match, so TitleTxt and Line2Txt are held
		/// as collections. The base call comes last, after every field is set.
		/// </summary>
		protected override void InitializeComponents() {
			_windowFrame = _sceneObject.FindById<SceneObject>("WindowFrame");
			_nextBtn = _windowFrame.FindById<Button>("NextBtn");
			_titleText = _windowFrame.FindById<TextRendererSceneObject>("TitleText");
			_line3Txt = _windowFrame.FindById<TextRendererSceneObject>("Line3Txt");
			_line0Txt = _windowFrame.FindById<TextRendererSceneObject>("Line0Txt");
			_t1 = _windowFrame.FindById<TextRendererSceneObject>("t1");
			_line1Txt = _windowFrame.FindById<TextRendererSceneObject>("Line1Txt");
			_fiendsText = _windowFrame.FindById<TextRendererSceneObject>("FiendsText");
			_t2 = _windowFrame.FindById<TextRendererSceneObject>("t2");
			_inviteBtn = _windowFrame.FindById<Button>("InviteBtn");
			_line1lTxt = _windowFrame.FindById<TextRendererSceneObject>("Line1lTxt");
			_t3 = _windowFrame.FindById<TextRendererSceneObject>("t3");
			_scrollBarContainer = _windowFrame.FindById<SceneObject>("ScrollBarContainer");
			_noFriendsBtn = _windowFrame.FindById<Button>("NoFriendsBtn");
			_connectBtn = _windowFrame.FindById<Button>("ConnectBtn");
			_okBtn = _windowFrame.FindById<Button>("OkBtn");
			_preloader = _windowFrame.FindById<SceneObject>("Preloader");
			_placeItem = _windowFrame.FindById<SceneObject>("PlaceItem");
			_windowFrameTitleTxt = _windowFrame.FindAllById<TextRendererSceneObject>("TitleTxt");
			_windowFrameLine2Txt = _windowFrame.FindAllById<TextRendererSceneObject>("Line2Txt");
			_nextBtnBtnName = _nextBtn.FindById<TextRendererSceneObject>("BtnName");
			_inviteBtnBtnName = _inviteBtn.FindById<TextRendererSceneObject>("BtnName");
			_noFriendsBtnBtnName = _noFriendsBtn.FindById<TextRendererSceneObject>("BtnName");
			_connectBtnBtnName = _connectBtn.FindById<TextRendererSceneObject>("BtnName");
			_okBtnBtnName = _okBtn.FindById<TextRendererSceneObject>("BtnName");
			base.InitializeComponents();
		}
	}
}
