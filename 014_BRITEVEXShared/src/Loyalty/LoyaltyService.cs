/*
 * Keeps the player's loyalty tier and the list of tier definitions in step with the lobby API, and
 * gives benefit values for the current status. Initialize starts the user-tier fetch and the
 * tier-list load side by side. Each one retries up to three times after a 15-second delay through
 * async void helpers, all observing a token that Dispose cancels. A successful tier fetch goes
 * through SetUserTierInfo into LoyaltySettings, which raises Updated; when the status differs it
 * also raises StatusChanged, an aggregator event and an analytics event. Without the
 * TotalRewardsSystemOneClient feature, server tier ids are raised by one both in the tier list and
 * in the user's status, so status lookups still match stored tierIds.
 */
namespace BRITEVEX.Shared.Loyalty
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using API;
using API.Infra;
using API.Model.Lobby;
using Analytics;
using Analytics.EventStreaming.Events;
using Common.Model;
using SF.Common.Logging;
using XLog;


public class LoyaltyService : IDisposable
{
	private static readonly Logger Log = LogManager.Default.GetLogger( "LoyaltyService" );

	/// <summary>
	/// Tier definitions from the last successful load, with ids already shifted; searched by
	/// GetTier(int).
	/// </summary>
	private readonly List<TierInfo> _tiers = new List<TierInfo>();

	/// <summary>
	/// Both events start with empty handlers, so Invoke needs no null check.
	/// </summary>
	public event Action Updated = () => {};

	public event Action<LoyaltyStatus, LoyaltyStatus> StatusChanged = ( a, b ) => {};

	private readonly LobbyApi _lobbyApi;

	private readonly LoyaltySettings _loyaltySettings;
	private readonly SessionEventAggregator _eventAggregator;
	private readonly RenvatraAnalytics _analytics;
	private readonly GameSession _gameSession;

	/// <summary>
	/// Cancelled by Dispose; retry delays and polling observe this token, so pending background
	/// work stops after disposal.
	/// </summary>
	private readonly System.Threading.CancellationTokenSource _disposeTokenSource;
	private readonly System.Threading.CancellationToken _disposeToken;

	public LoyaltyService( LobbyApi lobbyApi, LoyaltySettings loyaltySettings, SessionEventAggregator eventAggregator, RenvatraAnalytics analytics, GameSession gameSession )
	{
		_lobbyApi = lobbyApi;
		_loyaltySettings = loyaltySettings;
		_eventAggregator = eventAggregator;
		_analytics = analytics;
		_gameSession = gameSession;

		_disposeTokenSource = new System.Threading.CancellationTokenSource();
		_disposeToken = _disposeTokenSource.Token;
	}

	public LoyaltyStatus SocialStatus
	{
		// Returns the stored status plus the boost: stored 2 with StatusBoostFactorSum 1 gives 3.
		// At RoyalDiamond the getter zeroes StatusBoostFactorSum, so just reading it changes later
		// benefit lookups.
		get
		{
			if ( _loyaltySettings.SocialStatus.Value == LoyaltyStatus.RoyalDiamond )
			{
				StatusBoostFactorSum = 0;
			}

			var status = (LoyaltyStatus)((int)_loyaltySettings.SocialStatus.Value + StatusBoostFactorSum);
			return status;
		}
	}

	public double StatusPoints { get { return _loyaltySettings.StatusPoints.Value; } }

	/// <summary>
	/// True while the stored status has not been confirmed by a successful fetch; only
	/// SetUserTierInfo clears it.
	/// </summary>
	public bool IsTierFake { get; private set; }

	public bool IsMaintenance { get; private set; }

	public int StatusBoostFactorSum { get; set; }

	public bool IsBoostActive { get; set; }


	public void Dispose()
	{
		_disposeTokenSource.Cancel( false );
	}


	public async Task Initialize()
	{
		// Both calls start before either is awaited, so the two requests run in parallel.
		var getTierTask = InitializeUserTier( _disposeToken );
		var loadTiersTask = LoadTiers( _disposeToken );

		await getTierTask;
		await loadTiersTask;
	}

	/// <summary>
	/// attempt counts retries already made, 0 on the first call.
	/// </summary>
	private async Task InitializeUserTier( System.Threading.CancellationToken token, int attempt = 0 )
	{
		var retry = false;
		try
		{
			token.ThrowIfCancellationRequested();

			var tierInfoRespond = await _lobbyApi.GetUserTierInfoSafe();

			if ( tierInfoRespond.ErrorCode == 0 )
			{
				SetUserTierInfo( tierInfoRespond.Data );
			}
			else if ( tierInfoRespond.ErrorCode == -999 || // authorization_required error
					tierInfoRespond.ErrorCode == -10000 ) // player_not_found error
			{
				// player does not have a status
				Log.Warn( "Loyalty is in maintenance" );
				// These codes are taken as a settled no-status state, so no retry is scheduled.
				IsTierFake = true;
				IsMaintenance = true;
			}
			else
			{
				Log.Error( "Failed to get user tier. ErrorCode = {0}", tierInfoRespond.ErrorCode );
				retry = true;
			}
		}
		catch ( OperationCanceledException )
		{
			Log.Debug( "Get user tier cancelled" );
			IsTierFake = true;
			IsMaintenance = true;
		}
		catch ( System.Exception ex )
		{
			Log.Error( "Failed to get user tier", ex );
			retry = true;
		}

		// Attempts 0 to 2 schedule another try; a failure on attempt 3, the fourth call, sets
		// IsMaintenance instead.
		if ( retry )
		{
			IsTierFake = true;
			if ( attempt < 3 ) // 1 initial attempt, 3 retries --> overall: 4 attempts
			{
				Log.Debug( $"Retrying init user tier, attempt {attempt + 1}" );
				// Not awaited, so Initialize can finish after the first failure while retries keep
				// running in the background.
				RetryInitializeUserTierAsync( token, true, attempt + 1 );
			}
			else
			{
				IsMaintenance = true;
			}
		}
	}

	/// <summary>
	/// Swallows cancellation from the delay or the fetch; InitializeUserTier catches its other
	/// exceptions itself.
	/// </summary>
	private async void RetryInitializeUserTierAsync( System.Threading.CancellationToken token, bool withDelay, int attempt = 0 )
	{
		try
		{
			if ( withDelay ) await Task.Delay( 15 * 1000, token ); // wait 15 seconds
			await InitializeUserTier( token, attempt );
		}
		catch ( OperationCanceledException )
		{
		}
	}


	/// <summary>
	/// Fire-and-forget; callers learn of new data through Updated.
	/// </summary>
	public async void ReloadTiers()
	{
		await LoadTiers( _disposeToken );
	}

	private async Task LoadTiers( System.Threading.CancellationToken token, int attempt = 0 )
	{
		var retry = false;
		try
		{
			var tierInfoResponse = await _lobbyApi.GetTiersInfoSafe();

			if ( tierInfoResponse.ErrorCode == 0 )
			{
				// The list is cleared only on success, so a failed reload keeps the previous
				// tiers.
				_tiers.Clear();

				if ( !_gameSession.Features.Contains( GameFeature.TotalRewardsSystemOneClient ) )
				{
					foreach ( var tier in tierInfoResponse.Data )
					{
						// Changes the response objects in place: server id 0 becomes 1, matching
						// the increment in SetUserTierInfo.
						tier.tierId += 1;
					}
				}

				_tiers.AddRange( tierInfoResponse.Data );
				Updated.Invoke();
			}
			else if (tierInfoResponse.ErrorCode == -999 || // authorization_required error
			         tierInfoResponse.ErrorCode == -10000) // player_no_rewards_package error
			{
				// player does not have a status
			}
			else
			{
				Log.Error( "Failed to get tiers. ErrorCode = {0}", tierInfoResponse.ErrorCode );
				retry = true;
			}
		}
		catch ( OperationCanceledException )
		{
			Log.Debug( "Get tiers cancelled" );
		}
		catch ( System.Exception ex )
		{
			Log.Error( "Failed to get tiers", ex );
			retry = true;
		}

		// Unlike the user-tier path, running out of retries sets no flag; the tier list simply
		// stays as it was.
		if ( retry )
		{
			if ( attempt < 3 ) // 1 initial attempt, 3 retries --> overall: 4 attempts
			{
				Log.Debug( $"Retrying load tiers, attempt {attempt + 1}" );
				RetryLoadTiersAsync( token, true, attempt + 1 );
			}
		}
	}

	private async void RetryLoadTiersAsync( System.Threading.CancellationToken token, bool withDelay, int attempt = 0 )
	{
		try
		{
			if ( withDelay ) await Task.Delay( 15 * 1000, token ); // wait 15 seconds
			await LoadTiers( token, attempt );
		}
		catch ( OperationCanceledException )
		{
		}
	}


	public async Task Update( bool shouldGainPoints )
	{
		// Despite the names, these compare SocialStatus, not StatusPoints.
		var pointsBefore = _loyaltySettings.SocialStatus.Value;
		await UpdateInternal();
		var pointsNow = _loyaltySettings.SocialStatus.Value;
		if ( shouldGainPoints && pointsNow <= pointsBefore )
		{
			// Started without await, so Update returns before the extra polling ends.
			EnsureUpdate();
		}
	}

	private async void EnsureUpdate()
	{
		// Waits of 5, 10 and 20 seconds give at most three more fetches.
		int delay = 5 * 1000;
		const int maxAttempts = 3;
		for ( int i = 0; i < maxAttempts; i++ )
		{
			try
			{
				await Task.Delay( delay, _disposeToken );
				delay *= 2;
			}
			catch ( OperationCanceledException )
			{
				break;
			}

			var pointsBefore = _loyaltySettings.SocialStatus.Value;
			await UpdateInternal();
			// Stops as soon as the status rises.
			if ( ( int )_loyaltySettings.SocialStatus.Value > ( int )pointsBefore )
			{
				break;
			}
		}
	}

	/// <summary>
	/// Swallows every exception; on an error code it sets IsMaintenance for the two listed codes
	/// and clears it for any other, leaving IsTierFake unchanged.
	/// </summary>
	private async Task UpdateInternal()
	{
		try
		{
			var respond = await _lobbyApi.GetUserTierInfoSafe();
			if ( respond.ErrorCode == 0 )
			{
				SetUserTierInfo( respond.Data );
			}
			else
			{
				IsMaintenance = respond.ErrorCode == -999 || // authorization_required error
				                respond.ErrorCode == -10000; // player_not_found error
			}
		}
		catch
		{
		}
	}

	private void SetUserTierInfo( GetUserTierInfoResponse response )
	{
		// Points are written even when the status stays the same.
		_loyaltySettings.StatusPoints.Value = response.loyaltyPoints;

		var oldStatus = _loyaltySettings.SocialStatus.Value;

		var tierIndex = response.currentTierId;

		if ( !_gameSession.Features.Contains( GameFeature.TotalRewardsSystemOneClient ) )
		{
			// currentTierId 2 becomes status 3 here.
			tierIndex++;
		}

		var newStatus = (LoyaltyStatus)tierIndex;

		_loyaltySettings.SocialStatus.Value = newStatus;
		IsTierFake = false;
		IsMaintenance = false;

		// Fires on every successful fetch, before any status-change handling.
		Updated.Invoke();

		if ( oldStatus != newStatus )
		{
			_analytics.LogEvent( () => new TrsStatusUpRequiredEvent() );

			// Flags the change as unhandled and records the previous status in settings for
			// whoever handles it later.
			_loyaltySettings.StatusChangeHandled.Value = false;
			_loyaltySettings.OldSocialStatus.Value = oldStatus;

			Log.Info( "Loyalty status changed from {0} to {1}. Firing StatusChanged event.", oldStatus, newStatus );

			StatusChanged.Invoke( oldStatus, newStatus );
			_eventAggregator.StatusChanged.OnNext( new Tuple<LoyaltyStatus, LoyaltyStatus>( oldStatus, newStatus ) );
		}
	}

	public TierInfo GetTier()
	{
		// Looks up by the boosted status, with no subtraction of the boost.
		return GetTier( ( int )SocialStatus );
	}

	public string GetTierName( int tierId )
	{
		var tier = GetTier(tierId);
		return tier != null ? tier.tierName : string.Empty;
	}

	public double GetBenefitRealValue( LoyaltyBenefit benefit )
	{
		return GetBenefitRealValue( SocialStatus, benefit );
	}

	public double GetBenefitRealValue( LoyaltyStatus status, LoyaltyBenefit benefit )
	{
		// Removes the boost to reach the stored tier: status 3 with boost 1 reads tier 2's
		// benefits. It returns 0 when the tier, its benefit list or the benefit is missing.
		var tier = GetTier( ( int )status - StatusBoostFactorSum );
		if ( tier?.tierBenefits == null )
			return 0;

		int benefitType = ( int )benefit;
		var tierBenefit = tier.tierBenefits.Find( x => x.benefitId == benefitType );
		if ( tierBenefit == null )
			return 0;

		return tierBenefit.realValue;
	}

	private TierInfo GetTier( int tierId )
	{
		// First match, or null when no tier has that id.
		var tier = _tiers.Find( t => t.tierId == tierId );
		return tier;
	}
}
}
