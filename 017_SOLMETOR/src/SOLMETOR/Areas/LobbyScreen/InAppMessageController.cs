/*
 * Shows the session's queued lobby messages as popups and runs whatever action a message carries
 * when the user picks it. OnStart either walks the unseen messages in three fixed groups
 * (experience bar, then first login when IsFirstRun is set, then internal) or, in a custom run,
 * replays one already-seen message chosen by CustomIndex. Every group goes through
 * ShowMessagesOneByOne, which loads the media behind an overlay, shows a video or image popup,
 * adds the id to the gamer settings' seen set, logs analytics and hands a chosen action to
 * ExecuteMessageAction. The highest seen id is sent to the lobby API after a normal run and again
 * on every app pause. Some actions complete the controller with a specific InAppResult, and
 * OnStart finishes by completing with InAppResult.Default.
 */
using Core;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.Logging;
using SF.Common.Network;
using SF.Common.Screen;
using SF.Common.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Areas.LobbyScreen.Gifts;
using SOLMETOR.Arena;
using SOLMETOR.LobbyScreen;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.InApp.Views;
using BRITEVEX.Shared.Navigation.Events;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using XLog;

namespace SOLMETOR.Areas.LobbyScreen
{
    /// <summary>
    /// Child controller whose InAppResult tells the caller what to do next, such as open a machine
    /// by game id, show a free-spin award, or take the FbInvite path.
    /// </summary>
    public class InAppMessageController : ControllerWithResultBase<InAppResult>
    {
        static readonly Logger Log = LogManager.Default.GetLogger("InAppMessageController");

        readonly Game _game;
        readonly UIFactory _uiFactory;
        readonly GamerSettings _gamerSettings;
        readonly LobbyApi _lobbyApi;
        readonly GameSession _gameSession;
        readonly ControllerFactory _controllerFactory;
        readonly IOverlayFactory _overlayFactory;
        readonly WebImageLoader _webImageLoader;
        readonly CommandFactory _commandFactory;
        readonly IBrowser _browser;
        readonly RenvatraAnalytics _analytics;
        readonly IInAppUserAction _inAppUserAction;
        readonly ScreenManager _screenManager;
        readonly RootEventAggregator _eventAggregator;
        readonly AuthAliveController _authAliveController;
        readonly PiggyTopPanelController _piggyTopPanelController;
        /// <summary>
        /// Handle of the app-pause subscription made in OnInitialize; it stays null if OnInitialize
        /// never ran, which is why OnDispose checks it.
        /// </summary>
        IDisposable _appPauseDescride;

        /// <summary>
        /// Resolved once in the constructor and reused for every message this controller shows.
        /// </summary>
        readonly CollectCouponMessageCommand _collectCouponMessageCommand;
        readonly OpenGiftPageCommand _openGiftPageCommand;
        readonly OpenInvitePageCommand _openInvitePageCommand;

        /// <summary>
        /// Gates the FIRST_LOGIN group in OnStart; it has no effect when IsCustomRun is set.
        /// </summary>
        public bool IsFirstRun { get; set; }
        /// <summary>
        /// When true, OnStart skips the normal groups and replays one seen message through
        /// ShowMessageByIndex.
        /// </summary>
        public bool IsCustomRun { get; set; }
        /// <summary>
        /// Index into the sorted list of seen messages; negative values are reset to 0 and
        /// too-large values are clamped to the last entry.
        /// </summary>
        public int CustomIndex { get; set; }

        public override bool HasFastInitialization
        {
            get { return true; }
        }

        public InAppMessageController(Game game,
                                      UIFactory uiFactory,
                                      GamerSettings gamerSettings,
                                      LobbyApi lobbyApi,
                                      GameSession gameSession,
                                      ControllerFactory controllerFactory,
                                      IOverlayFactory overlayFactory,
                                      WebImageLoader webImageLoader,
                                      CommandFactory commandFactory,
                                      IBrowser browser,
                                      RenvatraAnalytics analytics,
                                      IInAppUserAction inAppUserAction,
                                      ScreenManager screenManager,
                                      RootEventAggregator eventAggregator,
                                      AuthAliveController authAliveController,
                                      PiggyTopPanelController piggyTopPanelController)
        {
            _game = game;
            _uiFactory = uiFactory;
            _gamerSettings = gamerSettings;
            _lobbyApi = lobbyApi;
            _gameSession = gameSession;
            _controllerFactory = controllerFactory;
            _overlayFactory = overlayFactory;
            _webImageLoader = webImageLoader;
            _commandFactory = commandFactory;
            _browser = browser;
            _analytics = analytics;
            _inAppUserAction = inAppUserAction;
            _screenManager = screenManager;
            _eventAggregator = eventAggregator;
            _authAliveController = authAliveController;
            _piggyTopPanelController = piggyTopPanelController;

            _collectCouponMessageCommand = _commandFactory.Get<CollectCouponMessageCommand>();
            _openGiftPageCommand = _commandFactory.Get<OpenGiftPageCommand>();
            _openInvitePageCommand = _commandFactory.Get<OpenInvitePageCommand>();
        }

        protected override void OnInitialize()
        {
            // The handler receives the controller through its first parameter instead of capturing
            // this, and on each pause re-sends the highest seen id; the returned handle is kept so
            // OnDispose can end the subscription.
            _appPauseDescride = _eventAggregator.AppPaused.WeakSubscribe(this, async (o, v) => await o.UpdateLastSeenMessage());
        }

        protected override async void OnStart()
        {
            // A normal run needs IsCustomRun false and positive experience. Otherwise control goes
            // to ShowMessageByIndex, which itself does nothing unless IsCustomRun is true and
            // experience is positive, so a non-custom user with zero experience sees no messages.
            if (!IsCustomRun && _gameSession.UserInfo.experience > 0)
            {

                // Each group excludes ids already in SeenUserMessages; the groups run in this
                // fixed order, and message priority only orders messages within one group.
                await ShowMessagesOneByOne(_gameSession.InApps.Where(
                                                                     m => m.message_type_id == UserMessage.MessageType.EXPIRIENCE_BAR  &&
                                                                     !_gamerSettings.SeenUserMessages.Contains(m.message_id)));


                if (IsFirstRun)
                {
                    await ShowMessagesOneByOne(_gameSession.InApps.Where(
                                                                         m => m.message_type_id == UserMessage.MessageType.FIRST_LOGIN &&
                                                                             !_gamerSettings.SeenUserMessages.Contains(m.message_id)));
                }
                await ShowMessagesOneByOne(_gameSession.InApps.Where(
                                                                     m => m.message_type_id == UserMessage.MessageType.INTERNAL_MESSAGE_ID &&
                                                                     !_gamerSettings.SeenUserMessages.Contains(m.message_id)));

                // Reports progress once after all three groups, so the server learns the largest
                // id seen so far.
                await UpdateLastSeenMessage();
            }
            else
            {
                await ShowMessageByIndex();
            }

            
            // Reached after either branch, including when the user closed every popup without
            // acting.
            Complete(InAppResult.Default);
        }

        /// <summary>
        /// Sends the largest id in SeenUserMessages, not the last one shown; with an empty set
        /// nothing is sent. Example: seen ids {12, 40, 7} send 40. An overlay stays up for the
        /// duration of the request, and an AppException is only logged as a warning, so neither
        /// OnStart nor the pause handler fails on a rejected update.
        /// </summary>
        private async Task UpdateLastSeenMessage()
        {
            if (_gamerSettings.SeenUserMessages.Any())
            {
                var maxId = _gamerSettings.SeenUserMessages.Max();
                await SwitchContext.To(_game);
                using (_overlayFactory.Show(ViewContext))
                {
                    try
                    {
                        await _lobbyApi.UpdateLastSeenMessage(maxId);
                    }
                    catch (AppException e)
                    {
                        Log.Warn("Couldn't update last seen in-app message id to " + maxId, e);
                    }
                }
            }
        }

        /// <summary>
        /// Replays one message the user has already seen. Seen messages are sorted by type id
        /// descending, then priority ascending, and CustomIndex picks from that list. Example: with
        /// 3 seen messages, CustomIndex 5 shows index 2, and CustomIndex -1 is rewritten to 0 and
        /// shows the first.
        /// </summary>
        public async Task ShowMessageByIndex()
        {
            if (IsCustomRun && _gameSession.UserInfo.experience > 0)
            {
                var seenMessages = _gameSession.InApps.
                    Where(m => _gamerSettings.SeenUserMessages.Contains(m.message_id)).
                    OrderByDescending(m => m.message_type_id).
                    ThenBy(m => m.message_priority).ToList();

                // With nothing seen there is no valid index, so nothing is shown.
                if (seenMessages.Count == 0)
                {
                    return;
                }

                if (CustomIndex < 0)
                {
                    CustomIndex = 0;
                }

                // Clamps the upper end: the smaller of the last valid index and CustomIndex.
                var tmpIndex = seenMessages.Count - 1 < CustomIndex ? seenMessages.Count - 1 : CustomIndex;
                await ShowMessagesOneByOne(new List<UserMessage>() {seenMessages[tmpIndex]});
            }
        }

        /// <summary>
        /// Shows messages in ascending priority, ties broken by ascending id, awaiting each popup
        /// before loading the next. StopToken is checked only between messages, so cancelling ends
        /// the loop after the current popup rather than closing it.
        /// </summary>
        private async Task ShowMessagesOneByOne(IEnumerable<UserMessage> messages)
        {
            
            foreach (var msg in messages.OrderBy(m => m.message_priority).ThenBy(m => m.message_id))
            {
                // Per-iteration copy used by the popup factory and analytics closures that run
                // after this point.
                var localMsg = msg;
                if (StopToken.IsCancellationRequested)
                {
                    break;
                }
                Log.Trace("Loading {0} inapp #{1} with action {2} : {3}", localMsg.message_type_id, localMsg.message_id, localMsg.message_act_id, localMsg.act_data);

                VideoSyncStreamingSceneObject videoSceneObject;
                System.IO.Stream stream;
                // The overlay covers both the download and the video object creation and is
                // removed before the popup appears.
                using (_overlayFactory.Show(ViewContext))
                {
                    stream = await _webImageLoader.Load(localMsg.message_url, StopToken);
                    videoSceneObject = VideoSceneObjectHelper.CreateVideoSceneObjectFromBinkStream(_game, stream);
                }

                // With no stream the message is skipped without a popup, a seen mark or an
                // analytics event, so it stays eligible on a later run.
                if (stream == null)
                {
                    continue;
                }
                // Picks the video popup when a video object was built from the stream, otherwise
                // the image popup fed the raw stream. LIVE_OPS messages are not closed by a tap,
                // and both popups log an impression success when shown.
                var operationResult = await this.CreateAndShowPopup<InAppPopupResult>(
                                                                    _overlayFactory,
                                                                    () =>
                                                                    {
                                                                        if (videoSceneObject != null)
                                                                        {
                                                                            return new InAppVideoPopup(_game, _uiFactory, _screenManager)
                                                                            {
                                                                                StreamVideoSceneObject = videoSceneObject,
                                                                                CloseOnTap = localMsg.message_act_id != UserMessage.MessageAction.LIVE_OPS,
                                                                                OnShowAction = () => _analytics.LogEvent(() => new InAppImpressionSuccessEvent(msg))
                                                                            };
                                                                        }

                                                                        return new InAppPopup(_game, _uiFactory, _webImageLoader, _screenManager)
                                                                        {
                                                                            StreamImageData = stream,
                                                                            CloseOnTap = localMsg.message_act_id != UserMessage.MessageAction.LIVE_OPS,
                                                                            OnShowAction = () => _analytics.LogEvent(() => new InAppImpressionSuccessEvent(msg))
                                                                        };
                                                                    });

                // Marked seen whatever the popup outcome, including one that did not complete, so
                // it is not offered again by OnStart.
                _gamerSettings.SeenUserMessages.Add(localMsg.message_id);
                // Three outcomes: completed with Action logs the action id and runs the action;
                // completed with any other result logs action 0; not completed logs an impression
                // failure and runs nothing.
                if (operationResult.IsCompleted && operationResult.Result == InAppPopupResult.Action)
                {
                    _analytics.LogEvent(() => new InAppUserActionEvent(localMsg, (int) localMsg.message_act_id));
                    await ExecuteMessageAction(localMsg);
                }
                else if (operationResult.IsCompleted)
                {
                    _analytics.LogEvent(() => new InAppUserActionEvent(localMsg, 0));
                }
                else
                {
                    _analytics.LogEvent(() => new InAppImpressionFailEvent(localMsg));
                }
            }
        }
        
        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
            // Null when OnInitialize never ran, so there is nothing to dispose.
            if (_appPauseDescride != null)
            {
                _appPauseDescride.Dispose();
            }
        }

        /// <summary>
        /// Maps the message's action id to one navigation step. Many cases dispatch a bubbling
        /// event for an ancestor controller or run a command with this controller as owner;
        /// OPEN_MACHINE, OPEN_MY_SLOT_FRIENDS and a successful COLLECT_COUPON complete this
        /// controller with a typed result. Action ids without a case do nothing, and the loop moves
        /// on to the next message.
        /// </summary>
        async Task ExecuteMessageAction(UserMessage msg)
        {
            switch (msg.message_act_id)
            {

                case UserMessage.MessageAction.OPEN_BUY_GC_PAGE:
                {
                    await _inAppUserAction.OpenBuyCoins(this, TransactionSourceType.Free, StopToken);
                    break;
                }
                case UserMessage.MessageAction.OPEN_COLLECT_ALL_GIFTS_PAGE:
                {
                    await _openGiftPageCommand.Execute(this, GiftPageType.SuperassGift);
                    break;
                }
                case UserMessage.MessageAction.OPEN_ALL_GIFTS_PAGE:
                {
                    await _openGiftPageCommand.Execute(this, GiftPageType.Gift);
                    break;
                }
                case UserMessage.MessageAction.OPEN_GIFTS_PAGE_COLLECT_ALL:
                {
                    // Waits 100 ms before the piggy-bank purchase; cancelling StopToken only cuts
                    // the wait short, and the purchase call still runs afterwards.
                    int delayPeriod = 100;
                    try
                    {
                        await Task.Delay(delayPeriod, StopToken);
                    }
                    catch (OperationCanceledException)
                    {

                    }
                    await _piggyTopPanelController.ProcessBuyPiggyBank(false, TransactionSourceType.Gift);
                    break;
                }
                case UserMessage.MessageAction.OPEN_INVITE:
                {
                    await _openInvitePageCommand.Execute(this);
                    break;
                }
                case UserMessage.MessageAction.OPEN_SUPERASS_WIDGET:
                {
                    DispatchBubblingEvent(new OpenTrsWidgetEvent(""));
                    break;
                }
                case UserMessage.MessageAction.OPEN_SUPERASS_INFO:
                {
                    DispatchBubblingEvent(new OpenTrsWidgetEvent("benefits"));
                    break;
                }
                case UserMessage.MessageAction.OPEN_KICKSTARTER_INFO:
                {
                    DispatchBubblingEvent(new OpenTrsWidgetEvent("faq_kickstarter_bonus"));
                    break;
                }
                case UserMessage.MessageAction.OPEN_ACTIVE_OFFER:
                {
                    DispatchBubblingEvent(new OpenActiveOfferEvent());
                    break;
                }
                case UserMessage.MessageAction.OPEN_GAME_BY_ID:
                {

                    int gameId;
                    // act_data must hold a decimal game id; text that does not parse skips the
                    // scroll silently.
                    if (int.TryParse(msg.act_data, out gameId))
                    {
                        // The lookup result is passed to the event as is, without a check for a
                        // missing game.
                        var game = _gameSession.Games.GetById(gameId);
                        DispatchBubblingEvent(new ScrollToGameEvent(game));
                    }
                    break;
                }
                case UserMessage.MessageAction.OPEN_ROOM_BY_ID:
                {

                    int roomId;
                    // act_data is read as a room id; a non-numeric value skips the step.
                    if (int.TryParse(msg.act_data, out roomId))
                    {
                        var gamesInRoom = _gameSession.Games.AllGamesInRoom(roomId);
                        // Scrolls to the first game of the room; an empty room does nothing.
                        if (gamesInRoom.Length > 0)
                        {
                            DispatchBubblingEvent(new ScrollToGameEvent(gamesInRoom[0]));
                        }
                    }
                    break;
                }
                case UserMessage.MessageAction.OPEN_BROWSER_WITH_URL:
                {
                    // act_data is handed to the browser unchanged as the address.
                    _browser.BrowseUri(msg.act_data);
                    break;
                }
                case UserMessage.MessageAction.OPEN_MACHINE:
                {
                    // Runs a child controller that is given the message; its int result is the
                    // game id to open. If it does not complete, this controller keeps going with
                    // the next message.
                    var openMachineResult = await
                        this.CreateAndAddController<OpenMachineMessageController, int>(
                                                                                       _authAliveController, _controllerFactory,
                                                                                       _overlayFactory,
                                                                                       c => c.Message = msg);
                    if (openMachineResult.IsCompleted)
                    {
                        Complete(new InAppResult()
                        {
                            Type = InAppResultType.OpenMachine,
                            GameId = openMachineResult.Result
                        });
                    }
                    break;
                }

                case UserMessage.MessageAction.OPEN_MY_SLOT_FRIENDS:
                {
                    // Completes at once with no further data; the caller acts on the result type
                    // alone.
                    Complete(new InAppResult() {Type = InAppResultType.FbInvite});
                    break;
                }
                case UserMessage.MessageAction.COLLECT_COUPON:
                {
                    // Only a Success result completes this controller, carrying the free-spin
                    // amount; any other result leaves it running so later messages are still
                    // shown.
                    var collectСouponResult = await _collectCouponMessageCommand.Execute(msg, this, StopToken);
                    if (collectСouponResult.Result == CollectCouponCommand.Result.Success)
                    {
                        Complete(new InAppResult()
                        {
                            Type = InAppResultType.FreeSpinAward,
                            FreeSpinsAmount = collectСouponResult.FreeSpinsAmount
                        }
                            );
                    }
                    break;
                }
                case UserMessage.MessageAction.OPEN_SHOP_KS_OPTIMUM_LEVEL:
                {
                    DispatchBubblingEvent(new ShowBuyNextTierPopupEvent());
                    break;
                }
            }
        }


    }
}
