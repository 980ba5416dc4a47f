/*
 * Connects an IOneReward widget to the loyalty service. Initialize fills the benefit percentages,
 * subscribes to loyalty and widget events, then retries widget initialization until it succeeds,
 * setting IsMaintenance while attempts keep failing. Once initialized, popups and updates go to
 * the widget with the current cancellation token, and widget status or boost changes trigger a
 * forced loyalty update. Two methods also report popup events to the lobby API.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.API.Responses;
using BRITEVEX.Shared.TotalRewardsSocial.Communicator;
using BRITEVEX.Shared.TotalRewardsSocial.Exceptions;
using BRITEVEX.Shared.TrsPromo;
using XLog;
using Core;
using Core.Network;
using SF.Common;
using SF.Common.Logging;
using SF.Common.Network;
using SF.Common.UI;

namespace BRITEVEX.Shared.TotalRewardsSocial.Service
{
	public class TrsService : IDisposable
	{
		private static readonly Logger Log = LogManager.Default.GetLogger("TrsService");

		private const string Currency = "USD";

		private readonly TrsSettings _settings;
		private readonly OneRewardSettings _oneRewardSettings;

		private readonly LobbyApi _lobbyApi;
		private readonly GameSession _gameSession;
		private readonly LoyaltyService _loyaltyService;
		private readonly LoyaltySettings _loyaltySettings;
		private readonly INetworkConnectionManager _networkConnectionManager;
		private readonly IOneReward _oneReward;

		private bool _initialized;

		public event Action OneRewardInitialized = () => { };

		/// <summary>
		/// Maps seven loyalty statuses to their TRS mega bonus multiplier; refilled at Initialize
		/// and on every loyalty update.
		/// </summary>
		public readonly Dictionary<LoyaltyStatus, double> Percents = new Dictionary<LoyaltyStatus, double>();

		public TrsService(
			TrsSettings settings, OneRewardSettings oneRewardSettings, IOneReward oneReward, LobbyApi lobbyApi, GameSession gameSession,
			LoyaltyService loyaltyService, LoyaltySettings loyaltySettings, INetworkConnectionManager networkConnectionManager)
		{
			_settings = settings;
			_oneRewardSettings = oneRewardSettings;
			_oneReward = oneReward;
			_lobbyApi = lobbyApi;
			_gameSession = gameSession;
			_loyaltyService = loyaltyService;
			_loyaltySettings = loyaltySettings;
			_networkConnectionManager = networkConnectionManager;
		}

		public bool IsMaintenance { get; set; }
		public bool Enabled => _gameSession.IsTrsEnabled;
		public bool Initialized => _initialized;

		/// <summary>
		/// True only when TRS is enabled for the session and neither this service nor loyalty is in
		/// maintenance.
		/// </summary>
		public bool IsTrsAndLoyaltyEnabled => Enabled && !IsMaintenance && !_loyaltyService.IsMaintenance;

		public List<TrsPromotionModel> Promotions => _oneReward?.OneRewardPromotions;

		/// <summary>
		/// Being async void, the caller regains control at the first await and cannot observe
		/// completion or errors, while InitializeWidget may go on retrying without limit. Percents
		/// are filled before subscribing so they are ready before any loyalty update arrives.
		/// </summary>
		public async void Initialize()
		{
			UpdateLoyaltyValues();
			_loyaltyService.Updated += UpdateLoyaltyValues;

			_oneReward.StatusChanged += OnOneRewardStatusChanged;
			_oneReward.ResponseDataUpdated += OnResponseDataUpdated;
			await InitializeWidget();
		}

		private async void OnResponseDataUpdated(OneRewardResponse response)
		{
			var boostFactorSum = response.StatusBoostFactorSum;

			_loyaltyService.IsBoostActive = response.StatusBoostActive;

			// For an original status of RoyalDiamond the boost sum is forced to 0 while the active
			// flag is still copied, e.g. a sum of 3 becomes 0.
			if (response.OriginalStatusId == (int) LoyaltyStatus.RoyalDiamond)
			{
				boostFactorSum = 0;
			}

			_loyaltyService.StatusBoostFactorSum = boostFactorSum;

			await _loyaltyService.Update(true);
		}

		public void Dispose()
		{
			_oneReward.ResponseDataUpdated -= OnResponseDataUpdated;
			_loyaltyService.Updated -= UpdateLoyaltyValues;
		}

		public async Task ShowPopup(IViewContext viewContext, string parameter = "")
		{
			// The connection check comes first, so offline callers get NoResponseException even
			// before initialization; online but uninitialized calls just return.
			if (_networkConnectionManager.ConnectionInfo.NetworkConnection == NetworkConnection.Disconnected)
			{
				throw new NoResponseException("Can not open one reward widget without internet.");
			}

			if (!_initialized)
			{
				return;
			}

			await _oneReward.ShowPopup(_cancellationTokenSource.Token, parameter);
		}

		public void ClosePopup()
		{
			if (!_initialized)
			{
				return;
			}

			_oneReward.ClosePopup();
		}

		public async void UpdateLoyaltyStatus()
		{
			if (_gameSession.IsTrsEnabled)
			{
				// Waits 5 seconds, starts the widget update without awaiting it and forces a
				// loyalty update; nothing happens when TRS is disabled.
				await Task.Delay(5000);

				Update();
				await _loyaltyService.Update(true);
			}
		}

		private async void Update()
		{
			if (!_initialized)
			{
				return;
			}

			try
			{
				await _oneReward.Update(_cancellationTokenSource.Token);
			}
			catch (OneRewardException exception)
			{
				Log.Warn("OneReward widget update failed: {0}", exception.Message);
			}
		}

		public async Task NotifyAboutWelcomePopup()
		{
			try
			{
				await _lobbyApi.NotifyServerAboutClientEvent("welcome_popup_shown");
			}
			catch (AppException exception)
			{
				Log.Error("Couldn't notify server about client event", exception);
			}
		}

		public async Task NotifyAboutIntroductionPopup()
		{
			try
			{
				await _lobbyApi.NotifyServerAboutClientEvent("introduction_popup_shown");
			}
			catch (BadResponseException)
			{
				throw;
			}
			catch (NoResponseException)
			{
				throw;
			}
			catch (AppException exception)
			{
				Log.Error("Couldn't notify server about client event", exception);
			}
		}

		/// <summary>
		/// Replaced on each initialization attempt; ShowPopup and Update use whichever source is
		/// current.
		/// </summary>
		private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

		private async Task<bool> TryInitialize()
		{
			try
			{
				Log.Debug("Try to initialize OneReward widget");

				// Cancelling the previous source first stops work still tied to an earlier
				// attempt's token.
				_cancellationTokenSource.Cancel();
				_cancellationTokenSource = new CancellationTokenSource();

				await _oneReward.Initialize(
					_oneRewardSettings.OneRewardUrl, _oneRewardSettings.AppKey, _oneRewardSettings.UserId,
					_oneRewardSettings.SessionId, Currency, _cancellationTokenSource.Token);

				// _initialized is set and OneRewardInitialized raised before the widget status is
				// read and compared.
				_initialized = true;
				OneRewardInitialized();

				Log.Debug("OneReward widget was successfully initialized");

				var statusId = _oneReward.StatusId;

				// Without the TotalRewardsSystemOneClient feature the widget's id is shifted up by
				// one before the cast, e.g. widget id 1 becomes status 2.
				if (!_gameSession.Features.Contains(GameFeature.TotalRewardsSystemOneClient))
				{
					statusId += 1;
				}

				var status = (LoyaltyStatus) statusId;
				var statusPoints = _oneReward.StatusPoints;

				Log.Debug("OneReward widget social status: {0}", status);
				Log.Debug("OneReward widget status points: {0}", statusPoints);

				// Mismatches with the cached loyalty values are only logged; the cached values are
				// not changed here.
				if (status != _loyaltyService.SocialStatus)
				{
					Log.Warn("OneReward widget social status: {0}, but cached value is {1}", status, _loyaltyService.SocialStatus);
				}

				if (!statusPoints.Equals((double) _loyaltySettings.StatusPoints.Value))
				{
					Log.Warn("OneReward widget status points: {0}, but cached value is {1}", statusPoints, _loyaltySettings.StatusPoints.Value);
				}

				return true;
			}
			catch (Exception exception)
			{
				Log.Warn("OneReward widget initialization was failed: {0}", exception.Message);
				return false;
			}
		}

		private async void OnOneRewardStatusChanged(int oldStatus, int newStatus)
		{
			// Waits LoyaltyUpdateTimeout seconds, e.g. 5 gives 5000 ms, then forces a loyalty
			// update; both status ids are ignored.
			await Task.Delay(_settings.LoyaltyUpdateTimeout * 1000);
			await _loyaltyService.Update(true);
		}

		private void UpdateLoyaltyValues()
		{
			Percents[LoyaltyStatus.Bronze] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.Bronze, LoyaltyBenefit.TRSMegaBonusMultiplier);
			Percents[LoyaltyStatus.Silver] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.Silver, LoyaltyBenefit.TRSMegaBonusMultiplier);
			Percents[LoyaltyStatus.Gold] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.Gold, LoyaltyBenefit.TRSMegaBonusMultiplier);
			Percents[LoyaltyStatus.Platinum] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.Platinum, LoyaltyBenefit.TRSMegaBonusMultiplier);
			Percents[LoyaltyStatus.Diamond] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.Diamond, LoyaltyBenefit.TRSMegaBonusMultiplier);
			Percents[LoyaltyStatus.RoyalDiamond] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.RoyalDiamond, LoyaltyBenefit.TRSMegaBonusMultiplier);
			Percents[LoyaltyStatus.BlackDiamond] = _loyaltyService.GetBenefitRealValue(LoyaltyStatus.BlackDiamond, LoyaltyBenefit.TRSMegaBonusMultiplier);
		}

		private async Task InitializeWidget()
		{
			// Three immediate attempts; if all fail, IsMaintenance becomes true.
			for (var i = 0; i < 3; i++)
			{
				var success = await TryInitialize();

				if (success)
				{
					IsMaintenance = false;
					return;
				}
			}

			IsMaintenance = true;

			// Then two attempts, each followed by a 10-second wait, then attempts every 30 seconds
			// with no limit, so this task ends only on success, which clears IsMaintenance.
			for (var i = 0; i < 2; i++)
			{
				var success = await TryInitialize();

				if (success)
				{
					IsMaintenance = false;
					return;
				}

				await Task.Delay(TimeSpan.FromSeconds(10));
			}

			while (true)
			{
				var success = await TryInitialize();

				if (success)
				{
					IsMaintenance = false;
					return;
				}

				await Task.Delay(TimeSpan.FromSeconds(30));
			}
		}
	}
}
