/*
 * Drives the invite-friends popup as a subclass of the friends-picker base controller, whose
 * overridden hooks supply the friend list, the sending step, the error and empty-list popups, and
 * the analytics. LoadFriends offers only friends who do not yet use the app, sorted by first name
 * and all pre-checked. ProcessImpl sends one invite message to the chosen ids and reports it. When
 * ForTrigger is set, opening the popup stamps the trigger settings, and the trigger value is built
 * into the tracked UI paths.
 */
namespace BRITEVEX.Shared.Gifts.Controller
{
    using SF.Common.SocialNetwork;

    using BRITEVEX.Shared.API.Infra;
    using BRITEVEX.Shared.Analytics;
    using BRITEVEX.Shared.Analytics.EventStreaming.Events;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Views;
    using BRITEVEX.Shared.Common.Views.Overlays;
    using BRITEVEX.Shared.Gifts.Model;

    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Core;

    using SF.Common.UI;

    using Evtero;

    /// <summary>
    ///  Invite friends popup controller
    /// </summary>
    public class InviteFriendsPopupController : FriendsPickerProcessingControllerBase
    {
        /// <summary>
        /// Receives both the UI path tracking and the typed popup events sent from the hooks below.
        /// </summary>
        private readonly RenvatraAnalytics _analytics;

        /// <summary>
        /// Social network
        /// </summary>
        private readonly ISocialNetwork _socialNetwork;

        /// <summary>
        /// UI factory
        /// </summary>
        private readonly UIFactory _uiFactory;

        /// <summary>
        /// Loading overlay factory
        /// </summary>
        private readonly IOverlayFactory _loadingOverlayFactory;

        /// <summary>
        /// The only value written here is InviteFriendsLastTimestamp, and only for trigger-driven
        /// opens.
        /// </summary>
        private readonly FriendsAndGiftsTriggerSettings _settings;

        /// <summary>
        /// Used only when ForTrigger is true, where its text is formatted into the analytics paths.
        /// </summary>
        public InviteFriendsTrigger Trigger;

        /// <summary>
        /// Initializes a new instance of the <see cref="InviteFriendsPopupController"/> class.
        /// </summary>
        /// <param name="uiFactory">The UI factory</param>
        /// <param name="loadingOverlayFactory">The loading overlay factory</param>
        /// <param name="executionStrategies">The execution strategies</param>
        /// <param name="settings">The trigger settings</param>
        /// <param name="analytics">The analytics</param>
        /// <param name="socialNetwork">The social network</param>
        public InviteFriendsPopupController(
            RenvatraAnalytics analytics,
            ISocialNetwork socialNetwork, 
            UIFactory uiFactory, 
            IOverlayFactory loadingOverlayFactory, 
            ExecutionStrategies executionStrategies,
            FriendsAndGiftsTriggerSettings settings)
            : base(uiFactory, loadingOverlayFactory, executionStrategies)
        {
            _analytics = analytics;
            _socialNetwork = socialNetwork;
            _uiFactory = uiFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
            _settings = settings;
            // Assigned after the base constructor has run, so it overrides whatever the base set.
            SelectAll = false;
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // ForTrigger comes from the base class, and the popup is switched to its trigger
            // layout only in that case.
            if (ForTrigger)
            {
                Popup.ForInvliteFriendsTrigger();
            }
        }
        /// <summary>
        /// Processes the listModel
        /// </summary>
        /// <param name="friends">The listModel</param>
        /// <returns>The System.Threading.Tasks.Task of System.Int32</returns>
        protected override async Task<int> ProcessImpl(FriendsPickerListModel[] friends)
        {
            // The int returned by the social network is passed back unchanged as the processing
            // result.
            var result = await _socialNetwork.InviteFriendsAsync(new SocialMessage("Come to play Renvatra!"), friends.Select(f => f.Id));
            // With Trigger formatting as "X", the tracked path is "/invite/trigger-X/sent/", and
            // "/invite/sent/" otherwise.
            _analytics.TrackUI(ForTrigger ? string.Format("/invite/trigger-{0}/sent/", Trigger) : "/invite/sent/");

            _analytics.LogEvent(() => new TriggeredPopupActionInviteFriendsCompletedEvent());

            return result;
        }

        /// <summary>
        /// Shows the processr API error popup
        /// </summary>
        /// <param name="lockContext">The lock context</param>
        /// <param name="exception">The exception</param>
        /// <returns>The System.Threading.Tasks.Task</returns>
        protected override Task ShowProcessApiErrorPopup(IViewContext lockContext, ApiResponseException exception)
        {
            // The exception is ignored, so API failures show the same generic error popup as other
            // failures.
            return ShowProcessErrorPopup(lockContext);
        }

        /// <summary>
        /// Shows the processr error popup
        /// </summary>
        /// <param name="lockedContext">The locked context</param>
        /// <returns>The System.Threading.Tasks.Task</returns>
        protected override Task ShowProcessErrorPopup(IViewContext lockedContext)
        {
            // Shows the error popup under the loading overlay, bound to the caller's locked view
            // context.
            return this.CreateAndShowPopup<Unit>(
                _loadingOverlayFactory, 
                () => _uiFactory.CreateAndInitialize<GenericErrorPopup>().WithText(new PopupTextDescriptor("Oops!", "Your invite could not be sent.\r\nPlease try again.", "OK")), 
                lockedContext);
        }

        /// <summary>
        /// Ons the already sent to all friends
        /// </summary>
        /// <returns>The System.Threading.Tasks.Task</returns>
        protected override async Task OnAreadySentToAllFriends()
        {
            // Unlike the error popup, no lock context is passed here.
            await
                this.CreateAndShowPopup<Unit>(
                    _loadingOverlayFactory,
                    () =>
                    _uiFactory.CreateAndInitialize<GenericInfoPopup>().WithoutButtons("AWESOME!", "You sent invites to all of your friends!"));
        }

        /// <summary>
        /// Logs the impression-failure event before the base behaviour runs, and the same happens
        /// when there is no one left to send to.
        /// </summary>
        protected override Task OnZeroFriends()
        {
            _analytics.LogEvent(() => new TriggeredPopupInviteFriendsImpressionFailEvent());
            return base.OnZeroFriends();
        }

        protected override Task OnNoFriendsToSent()
        {
            _analytics.LogEvent(() => new TriggeredPopupInviteFriendsImpressionFailEvent());
            return base.OnNoFriendsToSent();
        }

        protected override void BeforePopupOpened()
        {
            if (ForTrigger)
            {
                // Stores local time, and does so before the impression-success event is logged.
                _settings.InviteFriendsLastTimestamp = DateTime.Now;
                _analytics.LogEvent(() => new TriggeredPopupInviteFriendsImpressionSuccessEvent());
            }
        }

        protected override void OnPopupClosed()
        {
            if (ForTrigger)
            {
                _analytics.TrackUI(string.Format("/invite/trigger-{0}/closed/", Trigger));
                _analytics.LogEvent(() => new TriggeredPopupActionInviteFriendsCancelEvent());
            }
        }

        /// <summary>
        /// Loads the friends
        /// </summary>
        /// <returns>The System.Threading.Tasks.Task of SM.Shared.Gifts.FriendsPickerListModel[]</returns>
        protected override async Task<Tuple<FriendsPickerListModel[], int>> LoadFriends()
        {
            // ConfigureAwait(false) lets the list-building below run off the caller's context.
            var friends = await _socialNetwork.GetFriends(SocialNetworkFriend.Kind.AllFriends).ConfigureAwait(false);
            // The second item counts every friend, including app users, so 10 friends with 3 app
            // users yield 7 entries and a count of 10. Each entry's avatar uses PictureUrl for any
            // size when it is present, otherwise the network's generated URI.
            return new Tuple<FriendsPickerListModel[], int>(
                friends.Where(f => !f.IsAppUser)
                .OrderBy(f => f.FirstName)
                .Select(
                f =>
                    new FriendsPickerListModel((string id, int width, int height) => f.PictureUrl ?? _socialNetwork.GetUserAvatarUriDelegate(id, width, height))
                    { Id = f.Id, FirstName = f.FirstName, LastName = f.LastName, IsChecked = true }).ToArray(),
                friends.Count);
        }
    }
}
