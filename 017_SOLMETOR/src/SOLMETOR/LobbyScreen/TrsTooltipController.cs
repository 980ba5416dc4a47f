/*
 * Runs a loyalty tooltip and a "buy your next status" purchase offer in the lobby. OnStart wires
 * the tooltip's input and a 60-second polling task that fetches the loyalty payment page. From
 * each non-empty page it picks the cheapest option whose srPoints cover the points still missing
 * for the next status. IsUserEligible gates whether ShowTrsInfo, OpenTrsWidget or the OK button
 * open the purchase screen or fall back to the info tooltip or widget. Tooltip must be assigned
 * before OnStart, and OnStop undoes each subscription. Two small commands follow: one copies piggy
 * bank data into the session, the other cancels the last navigation entry.
 */
using Core;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using SF.Common.Utils;
using Core.Utils;
using SF.Common.Utils.Polling;
using SF.Common.Utils.Polling.Implementation;
using SOLMETOR.Areas.MachineScreen.Events;
using SOLMETOR.Areas.Trs;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Utils;
using BRITEVEX.Arena.Load;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.PiggyBank.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Communicator;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using UI.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VDS.Core.Cooldown;

#pragma warning disable 1591
namespace SOLMETOR.LobbyScreen
{
	public class TrsTooltipController : ControllerWithResultBase
	{
		private readonly ControllerFactory _controllerFactory;
		private readonly IOverlayFactory _overlayFactory;
		private readonly IPollingService _pollingService;
		private readonly PaymentSystem _paymentSystem;
		private readonly ExecutionStrategies _executionStrategies;
		private readonly IOneReward _oneReward;
		private readonly LoyaltyService _loyaltyService;
		private readonly TrsService _trsService;
		private readonly GameSession _gameSession;
		private readonly UserSettingsProvider _userSettingsProvider;
		private readonly AppEventAggregator _appEventAggregator;
		private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(60);
		/// <summary>
		/// The last-shown times for both cooldowns are stored through CooldownHelper in user
		/// settings, so the weekly limits apply per user setting rather than per controller
		/// instance.
		/// </summary>
		private static readonly TimeSpan TooltipCooldown = TimeSpan.FromDays(7);
		private static readonly TimeSpan PopupCooldown = TimeSpan.FromDays(7);
		private IPollingTask<PaymentPage<string>> _updatePayments;
		private PaymentPage<string> _paymentPage;
		private Option<string> _bestPaymentOption;
		private readonly OpenTrsWidgetCommand _openTrsWidgetCommand;
		/// <summary>
		/// While _prevStatus is null (no completed purchase yet), the status comparison always
		/// passes; after a purchase, eligibility stays false until the status changes from the one
		/// recorded then.
		/// </summary>
		private bool IsUserEligible => _gameSession.IsFeatureEnabled(GameFeature.LoyaltyVipLevel) &&
									   _loyaltyService.SocialStatus != LoyaltyStatus.MAX &&
									   _loyaltyService.SocialStatus != _prevStatus &&
									   !_loyaltyService.IsBoostActive &&
									   _bestPaymentOption != null;
		
		public Tooltip Tooltip { get; set; }

		public TrsTooltipController(
			ControllerFactory controllerFactory,
			IOverlayFactory overlayFactory,
			IPollingService pollingService,
			PaymentSystem paymentSystem,
			ExecutionStrategies executionStrategies,
			IOneReward oneReward,
			LoyaltyService loyaltyService,
			TrsService trsService,
			GameSession gameSession,
			CommandFactory commandFactory, 
			UserSettingsProvider userSettingsProvider,
			AppEventAggregator appEventAggregator)
		{
			_controllerFactory = controllerFactory;
			_overlayFactory = overlayFactory;
			_pollingService = pollingService;
			_paymentSystem = paymentSystem;
			_executionStrategies = executionStrategies;
			_oneReward = oneReward;
			_loyaltyService = loyaltyService;
			_trsService = trsService;
			_gameSession = gameSession;
			_userSettingsProvider = userSettingsProvider;
			_appEventAggregator = appEventAggregator;
			_openTrsWidgetCommand = commandFactory.Get<OpenTrsWidgetCommand>();
		}

		protected override void OnInitialize()
		{
		}

		protected override void OnStart()
		{
			Tooltip.OkCommand += StatusUpButtonClicked;
			Tooltip.BYNTtooltip.IsTouchable = true;
			Tooltip.BYNTtooltip.TouchEvent += OnBYNTTooltipTouch;
			// The fetch is bound to the controller's StopToken, so stopping the controller cancels
			// a request that is still running.
			_updatePayments = _pollingService.CreatePollingTask(PollInterval, token => UpdatePayments().WithCancellation(StopToken));
			_updatePayments.DataUpdated += OnPaymentPageUpdated;
			_loyaltyService.StatusChanged += OnStatusChanged;
		}

		private void OnStatusChanged(LoyaltyStatus oldStatus, LoyaltyStatus newStatus)
		{
			// Only a real change resets the cached option, which keeps IsUserEligible false until
			// a page fetched for the new status arrives; a task that is not an IPollingTaskImpl is
			// left untouched.
			if (oldStatus != newStatus)
			{
				var updatePayments = _updatePayments as IPollingTaskImpl;
				if (updatePayments != null)
				{
					_bestPaymentOption = null;
					updatePayments.Poll();
					updatePayments.Elapsed = updatePayments.Interval;
				}
			}
		}

		public async void OpenTrsWidget()
		{
			// If eligible, the purchase screen opens; otherwise the lobby tutorial is switched off
			// around the widget command and switched back on after it finishes.
			if (IsUserEligible)
			{
				await StatusButtonClickedTask();
			}
			else
			{
				DispatchBubblingEvent(new LobbyTutorialEvent(false));
				_appEventAggregator.UISound.OnNext("spin_click");
				
				await _openTrsWidgetCommand.Execute(this, "");
				DispatchBubblingEvent(new LobbyTutorialEvent(true));
			}
		}
		
		private void OnPaymentPageUpdated()
		{
			var paymentPage = _updatePayments.GetData(default(CancellationToken)).Result;
			// Null or empty pages are ignored, so the last good page and its chosen option stay in
			// place.
			if (paymentPage != null && paymentPage.options != null && paymentPage.options.Count > 0)
			{
				_paymentPage = paymentPage;
				CalculateInternal();
			}
		}

		private void CalculateInternal()
		{
			if (_paymentPage == null)
			{
				return;
			}
			_bestPaymentOption = FindBestOption();
		}

		/// <summary>
		/// Example: a threshold of 5000 with 3200 points gives 1800 needed; options costing
		/// 4.99/1000, 9.99/2000 and 19.99/5000 points are sorted by cost, and 9.99 is returned as
		/// the first that covers 1800.
		/// </summary>
		private Option<string> FindBestOption()
		{
			if (!_trsService.IsTrsAndLoyaltyEnabled || _loyaltyService.SocialStatus == _prevStatus)
			{
				return null;
			}

			double statusPointsToStatusUp = _oneReward.GetStatusPointsUntilStatusUp((int)_loyaltyService.SocialStatus) - _loyaltyService.StatusPoints;
			// At or past the threshold there is nothing to buy toward, so no option is offered.
			if (statusPointsToStatusUp <= 0)
			{
				return null;
			}

			foreach (var item in _paymentPage.options.OrderBy(item => item.cost).ToList())
			{
				if (item.srPoints >= statusPointsToStatusUp)
				{
					return item;
				}
			}
			// Null here also means no option on the page grants enough points, which makes the
			// user ineligible.
			return null;
		}

		private async Task<PaymentPage<string>> UpdatePayments()
		{
			// The request runs under the IgnoreException strategy for Exception; any null result
			// it yields is dropped by OnPaymentPageUpdated.
			var page = await Exec.AsyncBlock(() => UpdatePaymentsTask())
				.With(func => _executionStrategies.IgnoreException<Exception, PaymentPage<string>>(func))
				.Build();
			return page;
		}

		private async Task<PaymentPage<string>> UpdatePaymentsTask()
		{
			var page = await _paymentSystem.GetPaymentPage<string>(PaymentPageType.Loyalty, new KeyValuePair<string, string>[0], ViewContext, StopToken);
			return page;
		}

		/// <summary>
		/// Lets callers choose the locked context; the other paths use the default of true.
		/// </summary>
		public Task ShowBuyNextTierPopup(bool useLockedContext)
		{
			return StatusButtonClickedTask(useLockedContext);
		}

		private async void StatusUpButtonClicked()
		{
			await StatusButtonClickedTask();
		}

		private async Task StatusButtonClickedTask(bool useLockedContext = true)
		{
			if (IsUserEligible)
			{
				var vipinfo = GenerateVipInfo();
				// The status is captured before the screen opens so that _prevStatus records the
				// tier at the time of purchase, even if the status changes while the screen is
				// open.
				var prevStatus = _loyaltyService.SocialStatus;
				var buyNextStatusScreenResult = await this.CreateAndAddController<BuyYourNextStatusScreenController, bool>(
					_controllerFactory,
					_overlayFactory,
					(BuyYourNextStatusScreenController c) =>
					{
						c.VipInfo = vipinfo;
						c.PaymentOption = _bestPaymentOption;
						c.PaymentPage = _paymentPage;
					},
					useLockedContext: useLockedContext);
				// Only a completed screen that returned true counts as a purchase; cancelling
				// leaves the cached page and option for the next attempt.
				if (buyNextStatusScreenResult.IsCompleted && buyNextStatusScreenResult.Result)
				{
					_prevStatus = prevStatus;
					_bestPaymentOption = null;
					// Clearing the page and option makes the user ineligible until the next poll
					// produces a new option.
					_paymentPage = null;
				}
			}
		}

		/// <summary>
		/// Benefits are read for the next tier; multiplier-style values become percentages by
		/// subtracting 1, so 1.25 gives 25, while bonanza values are scaled directly, so 0.1 gives
		/// 10.
		/// </summary>
		private VipInfo GenerateVipInfo()
		{
			var nextTier = GetNextTier(_loyaltyService.SocialStatus);
			var info = new VipInfo
			{
				PurchasePercent = (_loyaltyService.GetBenefitRealValue(nextTier, LoyaltyBenefit.VipBonusPercentage) - 1) * 100,
				BonanzaPercent = _loyaltyService.GetBenefitRealValue(nextTier, LoyaltyBenefit.VipBonanzaPercentage) * 100,
				SofPercent = _loyaltyService.GetBenefitRealValue(nextTier, LoyaltyBenefit.VipBonanzaPercentage) * 100,
				DailyPercent = (_loyaltyService.GetBenefitRealValue(nextTier, LoyaltyBenefit.VipDailyPercentage) - 1) * 100,
			};
			return info;
		}

		private LoyaltyStatus GetNextTier(LoyaltyStatus socialStatus)
		{
			var statuses = EnumExt.EnumToArray<LoyaltyStatus>().ToList();
			// Clamping keeps the last enum value mapping to itself, and a status missing from the
			// list (index -1) maps to the first value.
			return statuses[MathHelper.Clamp(statuses.IndexOf(socialStatus) + 1, 0, statuses.Count - 1)];
		}

		protected override void OnStop()
		{
			_updatePayments.DataUpdated -= OnPaymentPageUpdated;
			_updatePayments.Dispose();
			Tooltip.OkCommand -= StatusUpButtonClicked;
			Tooltip.BYNTtooltip.TouchEvent -= OnBYNTTooltipTouch;
			_loyaltyService.StatusChanged -= OnStatusChanged;
		}

		private void OnBYNTTooltipTouch(SceneObject arg1, AbstractTouchEvent arg2)
		{
			// Accepting every touch is why IsTouchable is enabled on this element in OnStart.
			arg2.Accept();
		}

		protected override void OnDispose()
		{
		}
		
		/// <summary>
		/// Returns true only when the purchase screen path ran; the tooltip path is started without
		/// awaiting, so the method returns false while the tooltip is still on screen.
		/// </summary>
		public async Task<bool> ShowTrsInfo()
		{
			if (_trsService.IsTrsAndLoyaltyEnabled)
			{
				string playerName = _gameSession.PlayerName;
				// The player name is upper-cased for display and must be non-null here.
				Tooltip.DataModel.Name = playerName.ToUpper();
			
				var isNotOnCooldown = !IsOnCooldown(TrsTooltip.Default, TooltipCooldown);
				var isPopupNotOnCooldown = !IsOnCooldown(TrsTooltip.Popup, PopupCooldown);
			
				var isUserEligible = IsUserEligible;

				if (isUserEligible && isPopupNotOnCooldown)
				{
					await StatusButtonClickedTask();
					// The popup cooldown is stamped after the screen closes, whatever its result.
					CooldownHelper.SetCurrentCooldownTime(_userSettingsProvider, TrsTooltip.Popup);
					return true;
				}
			
				ShowTooltipInternal(isUserEligible, isNotOnCooldown);
			}

			return false;
		}

		/// <summary>
		/// Eligible users get a tier-specific mode with no cooldown, and statuses outside the
		/// listed cases set no mode. Otherwise the info panel shows only when off cooldown and
		/// stamps the cooldown at once. After the wait, the matching hide mode runs.
		/// </summary>
		private async Task ShowTooltipInternal(bool isUserEligible, bool isNotOnCooldown)
		{
			if (isUserEligible)
			{
				switch (_loyaltyService.SocialStatus)
				{
					case LoyaltyStatus.BRONZE:
						Tooltip.Modes_BYNTtooltip_Bronze();
						break;
					case LoyaltyStatus.SILVER:
						Tooltip.Modes_BYNTtooltip_Silver();
						break;
					case LoyaltyStatus.GOLD:
						Tooltip.Modes_BYNTtooltip_Gold();
						break;
					case LoyaltyStatus.PLATINUM:
						Tooltip.Modes_BYNTtooltip_Platinum();
						break;
					case LoyaltyStatus.DIAMOND:
						Tooltip.Modes_BYNTtooltip_Diamond();
						break;
					case LoyaltyStatus.ROYAL_DIAMOND:
						Tooltip.Modes_BYNTtooltip_RoyalDiamond();
						break;
				}
			}
			else
			{
				if (isNotOnCooldown)
				{
					Tooltip.Modes_InfoTrs_TrsStatus();
					CooldownHelper.SetCurrentCooldownTime(_userSettingsProvider, TrsTooltip.Default);
				}
			}

			try
			{
				// Cancellation is swallowed so the hide step below still runs when the controller
				// stops mid-wait.
				await GameTimer.Wait(TrsTooltipTimer, Tooltip.FramePulse, StopToken);
			}
			catch (OperationCanceledException)
			{
			}

			if (isUserEligible)
			{
				Tooltip.Modes_BYNTtooltip_Hide();
			}
			else if (isNotOnCooldown)
			{
				Tooltip.Modes_InfoTrs_HidePanel();
			}
		}
		
		private bool IsOnCooldown(TrsTooltip type, TimeSpan cooldown)
		{
			// Example: a tooltip last shown three days ago plus seven days is still later than
			// now, so it is on cooldown for four more days.
			return CooldownHelper.GetPreviousCooldownTime(_userSettingsProvider, type) + cooldown > DateTime.Now;
		}

		private LoyaltyStatus? _prevStatus = null;
		/// <summary>
		/// The value is passed to GameTimer.Wait with the tooltip's frame pulse as the clock.
		/// </summary>
		private const int TrsTooltipTimer = 3000;
	}

	public class UpdatePiggyCommand : CommandBase, IPiggyUpdater
	{
		private readonly PiggyBankServiceApiWrapper _api;
		private readonly GameSession _gameSession;

		public UpdatePiggyCommand(PiggyBankServiceApiWrapper api, GameSession gameSession)
		{
			_api = api;
			_gameSession = gameSession;
		}

		/// <summary>
		/// Returns true only when the feature is enabled and the API returned data.
		/// </summary>
		public async Task<bool> Execute()
		{
			if (!_gameSession.IsFeatureEnabled(GameFeature.PiggyBankV3Tooltip))
			{
				return false;
			}

			var result = await _api.GetPiggyBank();
			if (result != null)
			{
				// The balance is written only when it differs by more than 0.00001, so float noise
				// does not overwrite it; cap and popup flag are always copied.
				if (Math.Abs(_gameSession.PiggyBankBalance - result.balance) > 0.00001f)
				{
					_gameSession.PiggyBankBalance = result.balance;
				}
				_gameSession.PiggyBankCap = result.piggyCap;
				_gameSession.IsPiggyBankPopupShown = result.isPiggyBankPopupShown;
				return true;
			}

			return false;
		}
	}

	public class BackToLobbyCommand : CommandBase
	{
		private readonly NavigationStack _navigationStack;

		public BackToLobbyCommand(NavigationStack navigationStack)
		{
			_navigationStack = navigationStack;
		}

		public void Execute()
		{
			// Going back to the lobby is done by cancelling the most recent entry on the
			// navigation stack.
			_navigationStack.CancelLast();
		}
	}
}
#pragma warning restore 1591
