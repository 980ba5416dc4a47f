/*
 * Drives the level-up flow for a controller that completes with Unit.Nothing. It first refreshes
 * unlock features, then either queues an in-game notification (when NEW_LEVEL_UP_UI is enabled) or
 * awaits the full level-up popup directly. After that it sends analytics, reloads personal offers
 * and signals a gift info update. The popup path can dispatch a sharing event and ask for
 * friend-list permission on milestone levels. Info, PrevInfo and SlotState must be set before
 * start because OnStart reads them. A separate region shows a social intro popup, keeps it in sync
 * with loyalty status, and notifies the rewards service with retry.
 */
using System;
using System.Threading.Tasks;

using Core;
using Autofac;
using Communicator.Core;
using Evtero;
using Evtero.Ext;

using SF.Common;
using SF.Common.UI;
using SF.Common.Utils;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;

using BRITEVEX.Machines.Controllers.Events;
using BRITEVEX.Machines.Slots.Components.Infra;

using BRITEVEX.Shared;

using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Friends;
using BRITEVEX.Shared.LevelUp;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.PersonalOffers.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;



using SOLMETOR.Areas.LevelUp;
using SOLMETOR.Areas.MachineScreen.LevelUp;
using SOLMETOR.Areas.MachineScreen.UnlockGame;
using SOLMETOR.Areas.Share;
using SOLMETOR.Arena;
using SOLMETOR.LobbyScreen;

using UI.Common.InGameNotifications;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;

namespace SOLMETOR.Controllers.LevelUp
{
  public class LevelUpController: ControllerWithResultBase
  {
    #region Dependencies

    private readonly ISocialNetwork _socialNetwork;
    private readonly GamerSettings _gamerSettings;
    private readonly ControllerFactory _controllerFactory;
    private readonly UIFactory _uiFactory;
    private readonly IOverlayFactory _overlayFactory;
    private readonly RenvatraAnalytics _renvatraAnalytics;
    private readonly GameSession _gameSession;
    private readonly LoyaltyService _loyaltyService;
    private readonly PersonalOffersService _personalOffersService;
    private readonly ExecutionStrategies _executionStrategies;
    private readonly AppEventAggregator _appEventAggregator;
    private readonly CommandFactory _commandFactory;
    private readonly SOLMETOR.LobbyScreen.TooltipNotificationController _tooltipNotificationController;
    private readonly ShowLevelUpCommand _showLevelPopupCommand;
    private HandleUnlockRoomOrCasinoCommand _handleUnlockRoomOrCasinoCommand;
    private ShowNotificationCommand _showNotificationCommand;
    /// <summary>
    /// Constructor-injected and used by OnStart, which is separate from the settable TrsService
    /// property that the TotalRewardsSocial region reads.
    /// </summary>
    private TrsService _trsService;
    private readonly AuthAliveController _authAliveController;
    private readonly LobbyApi _lobbyApi;
    /// <summary>
    /// Current level values shown to the player; compared against PrevInfo to decide which benefits
    /// animate.
    /// </summary>
    public LevelUpPopupInfo Info { get; set; }

    public LevelUpPopupInfo PrevInfo { get; set; }

    public SlotStateProvider SlotState { get; set; }
    #endregion

    public LevelUpController(ISocialNetwork socialNetwork,
      GamerSettings gamerSettings,
      ControllerFactory controllerFactory,
      UIFactory uiFactory,
      IOverlayFactory overlayFactory,
      RenvatraAnalytics renvatraAnalytics,
      GameSession gameSession,
      LoyaltyService loyaltyService,
      PersonalOffersService personalOffersService,
      ExecutionStrategies executionStrategies,
      AppEventAggregator appEventAggregator,
      CommandFactory commandFactory,
      TooltipNotificationController tooltipNotificationController,
      TrsService trsService,
      AuthAliveController authAliveController,
      LobbyApi lobbyApi)
    {
      _socialNetwork = socialNetwork;
      _gamerSettings = gamerSettings;
      _controllerFactory = controllerFactory;
      _uiFactory = uiFactory;
      _overlayFactory = overlayFactory;
      _renvatraAnalytics = renvatraAnalytics;
      _gameSession = gameSession;
      _loyaltyService = loyaltyService;
      _personalOffersService = personalOffersService;
      _executionStrategies = executionStrategies;
      _appEventAggregator = appEventAggregator;
      _commandFactory = commandFactory;
      _tooltipNotificationController = tooltipNotificationController;
      _trsService = trsService;
      _authAliveController = authAliveController;
      _lobbyApi = lobbyApi;
      // The three commands are resolved once here and reused on every call.
      _showLevelPopupCommand = commandFactory.Get<ShowLevelUpCommand>();
      _handleUnlockRoomOrCasinoCommand = commandFactory.Get<HandleUnlockRoomOrCasinoCommand>();
      _showNotificationCommand = commandFactory.Get<ShowNotificationCommand>();
    }

    protected override void OnInitialize()
    {
    }

    /// <summary>
    /// Callers do not await this async void method; they learn it has finished only through
    /// Complete.
    /// </summary>
    protected override async void OnStart()
    {
      await _handleUnlockRoomOrCasinoCommand.UpdateUnlockFeatures();

      // If the stop token fired while unlock features were updating, the controller completes
      // without showing anything, sending analytics or reloading offers.
      if (StopToken.IsCancellationRequested)
      {
        Complete(Unit.Nothing);
        return;
      }

      if (_gameSession.IsFeatureEnabled(GameFeature.NEW_LEVEL_UP_UI))
      {
        // The notification owns this source: pressing OK cancels it, and the queue's cleanup
        // callback disposes it together with the notification.
        var cts = new System.Threading.CancellationTokenSource();
        var notification = _uiFactory.CreateAndInitialize<global::UI.Common.InGameNotifications.LevelUp>();
        notification.DataModel.Level = Info.Level.ToCommaSeparatedString();
        notification.DataModel.LevelUpBenefit = Info.CoinsGift.ToCommaSeparatedString();
        notification.DataModel.BonanzaBonusBenefit = Info.MaxMegaBonus.ToCommaSeparatedString();
        notification.DataModel.FourHoursBenefit = Info.SpecialBonus.ToCommaSeparatedString();
        notification.DataModel.MaxBetBenefit = Info.MaxBet.ToCommaSeparatedString();
        notification.DataModel.Points = Info.TrsPoints.ToCommaSeparatedString();

        // Each flag is set only when the value grew since the previous level, e.g. MaxBet 500
        // against a previous 250 gives IsMaxBet true. TRS animates only when TRS and loyalty are
        // enabled and some points were earned.
        notification.ExtendedAnimationInfo = new ExtendedAnimationInfo
        {
          IsMaxBet = Info.MaxBet > PrevInfo.MaxBet,
          IsSpecialBonus = Info.SpecialBonus > PrevInfo.SpecialBonus,
          IsMaxMegaBonus = Info.MaxMegaBonus > PrevInfo.MaxMegaBonus,
          IsTrs = _trsService.IsTrsAndLoyaltyEnabled && Info.TrsPoints > 0
        };

        // The multiplier row appears only when LevelBlast is enabled with this flag, the new level
        // meets its condition, and its data is LevelBlastData. Otherwise the notification shows
        // without it.
        if (_gameSession.Promotions.IsEnabled(GamePromotion.LevelBlast, "LEVEL_UP_SHIELD_INDICATOR"))
        {
          var promotion = _gameSession.Promotions.Get(GamePromotion.LevelBlast);
          if (promotion.IsLevelBlastCondition(Info.Level))
          {
            var promotionData = promotion.data as LevelBlastData;
            if (promotionData != null)
            {
              notification.Mode_Benefit_Multiplier_Show();
              notification.DataModel.Multiplier = promotionData.multiplier.ToString();
            }
          }
        }

        // OK cancels the notification's token first and then opens the full popup in the tooltip
        // controller's context and stop token, without sound, because the notification already
        // played.
        notification.OkCommand += async () =>
        {
          cts.Cancel();
          await ShowLevelUpPopup(_tooltipNotificationController.ViewContext, _tooltipNotificationController.StopToken, Info, PrevInfo, SlotState, false);
        };

        // This only queues the notification, so OnStart moves on and completes before the player
        // sees or answers it.
        _tooltipNotificationController.Enqueue(
          () => _showNotificationCommand.Execute(_tooltipNotificationController, notification, cts.Token),
          NotificationType.LevelUp, cts, () =>
          {
            notification.Dispose();
            cts.Dispose();
          });
      }
      else
      {
        // Without the new UI, the popup is awaited in this controller's own context and plays
        // sound.
        await ShowLevelUpPopup(ViewContext, StopToken, Info, PrevInfo, SlotState, true);
      }

      // Runs on both paths. On the notification path it runs before the notification is shown.
      _renvatraAnalytics.SendLevelUpEvent(Info.Level);

      // Not awaited: the offer reload runs on its own while completion proceeds.
      ReloadUserOffers();

      _appEventAggregator.UpdateGiftsInfo.OnNext(Unit.Nothing);

      Complete(Unit.Nothing);
    }

    /// <summary>
    /// The sharing event uses the controller's Info rather than the info argument, which is the
    /// same object in both shown callers. Friend permission is requested whatever the popup
    /// returned.
    /// </summary>
    private async Task ShowLevelUpPopup(IViewContext viewContext, System.Threading.CancellationToken stopToken, LevelUpPopupInfo info, LevelUpPopupInfo prevInfo, SlotStateProvider slotState, bool withSound)
    {
      var result = await _showLevelPopupCommand.Execute(viewContext, stopToken, info, prevInfo, slotState, withSound);
      if (result.IsCompleted && result.Result)
      {
        _authAliveController.DispatchEvent(new GiftSharingEvent(new LevelUpSharing(Info.Level, Info.CoinsGift)));
      }


      await RequestFriendPermission();
    }

    private async Task RequestFriendPermission()
    {
      // Only Facebook login counts as the web version. The && means the permission query is made
      // only in that mode.
      var isWebVersion = _gameSession.LoginMode == LoginMode.FACEBOOK;

      var needPermission = isWebVersion && !(await _socialNetwork.HasPermission(SocialNetworkPermission.FriendList));

      // All three conditions must hold. For example, level 25 on a second launch without
      // friend-list permission opens the permission controller, while level 30 or a first launch
      // does nothing.
      if (needPermission && _gamerSettings.LaunchCount > 1 && Array.IndexOf(new long[] { 5, 10, 15, 20, 25, 50, 100, 125, 150, 175, 200 }, Info.Level) != -1)
      {
        // Awaited so the level-up flow continues only after the permission popup finishes. The
        // returned result is not read.
        var drResult = await this.CreateAndAddController<AquirePermissionController, AquireFrindPermissionResult>(_controllerFactory, _overlayFactory, c =>
        {
          c.PopupMode = AquireFriendPermissionPopupMode.LevelUp;
        });
      }
    }

    protected override void OnStop()
    {
    }

    protected override void OnDispose()
    {
    }


    /// <summary>
    /// Wraps the awaited reload in async void so OnStart can call it without waiting.
    /// </summary>
    private async void ReloadUserOffers()
    {
      await _personalOffersService.ReloadUserOffers();
    }

    #region TotalRewardsSocial

    /// <summary>
    /// Set from outside. The TotalRewardsSocial methods dereference it without a null check, so it
    /// must be assigned before they run.
    /// </summary>
    public TrsService TrsService { get; set; }
    private SocialIntroPopup _socialIntroPopup;

    public void ApplyTotalRewardsSocialView()
    {
      if (TrsService.Enabled && !_loyaltyService.IsMaintenance && !TrsService.IsMaintenance)
      {
      }
    }

    /// <summary>
    /// Disposes the held intro popup, if any.
    /// </summary>
    private void OnDisposeForTrs()
    {
      if (_socialIntroPopup != null)
      {
        _socialIntroPopup.Dispose();
      }
    }

    private void UpdateSocialIntroPopup()
    {
      // A new Telrania user gets the new-user view, a new Renvatra user the Telrania view with the
      // Facebook first name when logged in through Facebook (empty otherwise), and everyone else
      // the Renvatra view.
      if (_gameSession.RegistrationState == RegistrationStates.NewTelraniaUser)
      {
        _socialIntroPopup.ApplyNewUserView(_loyaltyService.SocialStatus);
      }
      else if (_gameSession.RegistrationState == RegistrationStates.NewRenvatraUser)
      {
        _socialIntroPopup.ApplyTelraniaUserView(
          _loyaltyService.SocialStatus,
          _gameSession.LoginMode == LoginMode.FACEBOOK
            ? _gameSession.UserInfo.first_name
            : string.Empty);
      }
      else
      {
        // Passes the same loyalty social status for both arguments.
        _socialIntroPopup.ApplyRenvatraUserView(
          _loyaltyService.SocialStatus,
          _loyaltyService.SocialStatus);
      }
    }

    /// <summary>
    /// Does nothing unless an intro popup is already held.
    /// </summary>
    public async Task ShowSocialIntroPopup()
    {
      if (_socialIntroPopup != null)
      {
        // Declared as null first so the lambda can refer to itself and unsubscribe. Only the first
        // status change while the modal is open refreshes the popup's view.
        Action<LoyaltyStatus, LoyaltyStatus> callback = null;
        callback = (s1, s2) =>
        {
          _loyaltyService.StatusChanged -= callback;
          UpdateSocialIntroPopup();
        };
        _loyaltyService.StatusChanged += callback;
        OperationResult<SocialIntroPopup.Result> result;
        try
        {
          result = await ViewContext.ShowModal(_socialIntroPopup, StopToken);
        }
        finally
        {
          // Unsubscribes again in case no status change happened or the modal threw. Removing a
          // delegate that is no longer attached leaves the event unchanged.
          _loyaltyService.StatusChanged -= callback;
        }

        // The wait overlay covers the notification call and is disposed in the finally block even
        // if the call fails or is cancelled.
        IDisposable waitCursor = _overlayFactory.Show(ViewContext);

        Func<Task> f = async () =>
        {
          await TrsService.NotifyAboutIntroductionPopup();
        };

        try
        {
          // The notification runs through the RetryIfNoInternetWithPopup execution strategy, bound
          // to this view context and stop token.
          await global::Core.Utils.Exec.AsyncBlock(f).With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, ViewContext, StopToken))
            .Build();
        }
        finally
        {
          if (waitCursor != null)
          {
            waitCursor.Dispose();
          }
        }

        waitCursor = null;

        // The rewards widget opens only after a Facebook-enable or Telrania-login choice, and
        // re-checks maintenance because it may have changed while the popup was open.
        if (result.IsCompleted && (result.Result == SocialIntroPopup.Result.FacebookEnable || result.Result == SocialIntroPopup.Result.TelraniaLogin)
          && !_loyaltyService.IsMaintenance && !TrsService.IsMaintenance)
        {
          // Opens the widget with this controller as parent, null as the second argument and an
          // empty string as the third.
          await _commandFactory.Get<OpenOneRewardWidgetCommand>().Execute(this, null, String.Empty);
        }
      }
    }

    #endregion
  }
}
