/*
 * Hosts two FriendsContent tabs, friends and leaderboard, in one popup and switches between them
 * through the page's state machine, tracking each tab click in analytics. Both tabs' invite,
 * connect, permission and close events are merged into the popup's own events, so callers
 * subscribe once. Callers push state with ShowLoaders, ShowSaMode or ShowNoPermissionMode, then
 * push data through ShowFriends and ShowLeaders. Friend rows send their gift clicks back out with
 * a callback that refreshes the friends list.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Utils;
using BRITEVEX.Shared.Analytics;
using Evtero.MVC;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Friends
{
	[SceneResource("Popups/Gift/sceneFriends@.object", ScreenConstructor.Auto)]
	public class FriendsLeadersPopup : Popup<Unit>
	{
		private readonly RenvatraAnalytics _analytics;
		private FriendsContent _friendsTab;
		private FriendsContent _leadersTab;
		private Button _closeBtn;
		private SceneObject _page;
		private SceneObject _friendsContent;
		private SceneObject _leadersContent;
		private TextRendererSceneObject _leaderBoardText;
		private TextRendererSceneObject _friendsText;
		private Button _leaderBoardInsetBtn;
		private Button _friendsInsetBtn;

		public event Action InviteClicked = () => {};
		public event Action ConnectToFbClicked = () => {};
		public event Action ProvidePermissionsClicked = () => {};
		/// <summary>
		/// The Action that comes with each gift click refreshes the friends tab list when it is
		/// invoked.
		/// </summary>
		public event Action<FriendListItemModel, Action> SendFreeSpinsClicked = (_, __) => {};
		public event Action<FriendListItemModel, Action> SendFreeCoinsClicked = (_, __) => {};

		public FriendsLeadersPopup(SceneObject rootSceneObject, UIFactory uiFactory, RenvatraAnalytics analytics, IHierarchicContentManager contentManager) :
		base(rootSceneObject, contentManager) {
			_analytics = analytics;

			HandleCloseButton(_closeBtn);
			_leaderBoardInsetBtn.Clicked += LeadersTabClicked;
			_friendsInsetBtn.Clicked += FriendsTabClicked;
			// These are two separate instances of the same content class, each added under its own
			// content holder below.
			_friendsTab = uiFactory.CreateAndInitialize<FriendsContent>();
			// The OK button in either tab closes the whole popup with no result value.
			_friendsTab.Close += () => DoClose(Unit.Nothing);
			_friendsTab.InviteClicked += () => InviteClicked();
			_friendsTab.ConnectToFbClicked += () => ConnectToFbClicked();
			_friendsTab.GivePermissionsClicked += () => ProvidePermissionsClicked();

			_leadersTab = uiFactory.CreateAndInitialize<FriendsContent>();
			_leadersTab.Close += () => DoClose(Unit.Nothing);
			_leadersTab.InviteClicked += () => InviteClicked();
			_leadersTab.ConnectToFbClicked += () => ConnectToFbClicked();
			_leadersTab.GivePermissionsClicked += () => ProvidePermissionsClicked();

			_leadersContent.AddChild(_leadersTab);
			_friendsContent.AddChild(_friendsTab);
		}

		private void FriendsTabClicked() {
			Page_ShowFriendsTab();
			_analytics.TrackUI("/friends/friends-tab/");
		}

		private void LeadersTabClicked() {
			Page_ShowLeaderBoardTab();
			_analytics.TrackUI("/friends/leaders-tab/");
		}

		/// <summary>
		/// Only the friends tab gets the scoreboard state; the leaders tab keeps whatever state it
		/// has.
		/// </summary>
		public void ShowNoPermissionMode() {
			_friendsTab.WindowFrame_ShowFriendsScoreboard();
		}

		public void ShowSaMode() {
			_friendsTab.WindowFrame_ShowFriendsSAMode();
			_leadersTab.WindowFrame_ShowLeadersSAMode();
		}

		public void ShowLoaders() {
			_friendsTab.WindowFrame_ShowPreloader();
			_leadersTab.WindowFrame_ShowPreloader();
		}

		/// <summary>
		/// Leader rows use LeadersListItem as the row control. A null or empty array leads to the
		/// tab's error or no-friends state.
		/// </summary>
		public void ShowLeaders(LeaderboardListItemModel[] leaders) {
			_leadersTab.SetData<LeaderboardListItemModel, LeadersListItem>(leaders);
		}

		public void ShowFriends(FriendListItemModel[] friends) {
			if (friends != null && friends.Length > 0) {
				// friend is declared inside the loop body, so each closure captures its own model
				// rather than the last one.
				for (var i = 0; i < friends.Length; i++) {
					var friend = friends[i];
					friend.SendFreeCoinsClicked += () => {
						// The refresh callback lets a handler that changes the friend's GiftStatus
						// have the rows redrawn.
						SendFreeCoinsClicked(friend, () => _friendsTab.RefreshData());
					};
					friend.SendFreeSpinsClicked += () => {
						SendFreeSpinsClicked(friend, () => _friendsTab.RefreshData());
					};
				}
			}
			// Called even for null or empty input, so the tab can show its error or no-friends
			// state.
			_friendsTab.SetData<FriendListItemModel, FriendsListItem>(friends);
		}

		public void Page_ShowFriendsTab() {
			_page.StateMachine.SendEvent(new ParamEvent<string>("ShowFriendsTab"));
		}

		public void Page_ShowLeaderBoardTab() {
			_page.StateMachine.SendEvent(new ParamEvent<string>("ShowLeaderBoardTab"));
		}

		protected override void InitializeComponents() {
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_page = _sceneObject.FindById<SceneObject>("Page");
			_friendsContent = _page.FindById<SceneObject>("friendsContent");
			_leadersContent = _page.FindById<SceneObject>("leadersContent");
			_leaderBoardText = _page.FindById<TextRendererSceneObject>("LeaderBoardText");
			_friendsText = _page.FindById<TextRendererSceneObject>("FriendsText");
			_leaderBoardInsetBtn = _page.FindById<Button>("LeaderBoardInsetBtn");
			_friendsInsetBtn = _page.FindById<Button>("FriendsInsetBtn");
			base.InitializeComponents();
		}
	}
}
