/*
 * Keeps the user's personal offers loaded from the server and tracks the one offer currently
 * active for them, announcing each change through an async event. Initialize must run first: when
 * the feature is on, it starts a background load that CompleteInitialize later awaits. The cached
 * list feeds TriggerOffer, which filters offers locally for a trigger type and sends the
 * candidates to the server. It also feeds the time-from-login scheduler, which fires that trigger
 * at configured marks. A one-slot semaphore keeps TriggerOffer and the two reload methods from
 * running at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using Nito.AsyncEx;
using Core.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.PersonalOffers.Model;

namespace BRITEVEX.Shared.PersonalOffers.Service
{
    public class PersonalOffersService : IDisposable
    {
        private readonly PersonalOffersServiceApiWrapper _api;
        /// <summary>
        /// Cached result of the last successful GetUserOffers call; replaced wholesale by
        /// TryReloadUserOffers and read for matching, lookups and the scheduler.
        /// </summary>
        private readonly List<UserOffer> _userOffers = new List<UserOffer>();
        private readonly GameSession _gameSession;
        private readonly Game _game;

        /// <summary>
        /// Fired with the new active offer, or with null when it is cleared; ShowActiveOffer also
        /// fires it to re-show an unchanged offer.
        /// </summary>
        private readonly AsyncEvent<PersonalOffer> _activeOfferChanged = new AsyncEvent<PersonalOffer>();

        private readonly UserOfferFilter _userOfferFilter;
        /// <summary>
        /// A count of one makes it a mutex that can be held across awaits.
        /// </summary>
        private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);

        /// <summary>
        /// Set only by Initialize; when false, the initialize, trigger and reload methods return at
        /// once.
        /// </summary>
        private bool _enabled;
        private DateTime _loginTime;
        private Task _initializeTask;

        private PersonalOffer _activeOffer;
        /// <summary>
        /// Lets only the first UserLogin call through per service instance.
        /// </summary>
        private bool _userLoginTriggered;
        private bool _buying;
        private CancellationTokenSource _timeFromLoginShedulerCts;

        public PersonalOffersService(PersonalOffersServiceApiWrapper api, UserOfferFilter userOfferFilter,
            GameSession gameSession, Game game)
        {
            _api = api;
            _gameSession = gameSession;
            _game = game;
            _userOfferFilter = userOfferFilter;
        }

        public event Func<PersonalOffer, Task> ActiveOfferChanged
        {
            add => _activeOfferChanged.Fired += value;
            remove => _activeOfferChanged.Fired -= value;
        }

        public PersonalOffer ActiveOffer => _activeOffer;

        /// <summary>
        /// The load task is started but not awaited, so callers pick up its result and any
        /// exception through CompleteInitialize.
        /// </summary>
        public void Initialize()
        {
            _enabled = _gameSession.Features.Contains(GameFeature.PersonalOffers);
            if (!_enabled)
            {
                return;
            }

            _loginTime = DateTime.UtcNow;
            _initializeTask = InitializeInternal();
        }

        public async Task CompleteInitialize()
        {
            if (!_enabled)
            {
                return;
            }

            await _initializeTask;
        }

        public async Task<bool> TriggerOffer(TriggerType triggerType)
        {
            if (!_enabled)
            {
                return false;
            }

            // The login trigger is used up on its first call even if that call produces no offer.
            if (triggerType == TriggerType.UserLogin)
            {
                if (_userLoginTriggered)
                {
                    return false;
                }

                _userLoginTriggered = true;
            }

            // Re-shows the existing active offer instead of asking the server in two cases: the
            // trigger is UserLogin and the offer's first trigger is also UserLogin, or the offer
            // is forced, whatever the trigger type.
            if (_activeOffer != null && triggerType == TriggerType.UserLogin &&
                        (_activeOffer?.Offer?.offerTriggersTypeId != null && _activeOffer.Offer.offerTriggersTypeId.Count > 0 &&
                         _activeOffer.Offer.offerTriggersTypeId[0].triggerType.triggerType == TriggerType.UserLogin) ||
                         _activeOffer != null && _activeOffer.IsForced)
            {
                ShowActiveOffer(_activeOffer);
                return true;
            }

            // An unexpired active offer blocks a new one; with EndTime 10:05 and now 10:04 the
            // call returns false.
            if (_activeOffer != null && _activeOffer.EndTime >= DateTime.Now)
            {
                return false;
            }

            if (!_userOfferFilter.IsSupported(triggerType))
            {
                return false;
            }

            // Local pre-filter; only the IDs of these candidates are sent to the server.
            var matchingOffers = _userOffers.Where(o => _userOfferFilter.IsMatched(o, triggerType)).ToList();
            if (matchingOffers.Count == 0)
            {
                return false;
            }

            await _semaphore.WaitAsync();
            try
            {
                var offerIds = matchingOffers.Select(o => o.offerId).ToArray();
                // The wrapper returns null both for failed calls and for responses with a zero
                // offer id or zero remaining time.
                GameOfferResponse newGameOffer = await _api.TriggerOffer(triggerType, offerIds);
                if (newGameOffer != null)
                {
                    // The server's pick must still be in the cached list to become active.
                    var offer = _userOffers.Find(o => o.offerId == newGameOffer.offerId);
                    if (offer != null)
                    {
                        UpdateActiveGameOffer(newGameOffer, offer, false);
                        return true;
                    }
                }

                // With no usable pick, the active offer is cleared and listeners get null, unless
                // nothing was active to begin with.
                UpdateActiveGameOffer(null, null, false);
                return false;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void BeginPurchaseOffer()
        {
            _buying = true;
        }

        /// <summary>
        /// On success, counts one more purchase locally; once the count reaches the maximum, e.g.
        /// the third purchase with maxTransactionNumber 3, the active offer is cleared.
        /// </summary>
        public void CompletePurchaseOffer(bool transactionSucceeded)
        {
            _buying = false;
            // A local copy makes the check and the increment use the same offer even if
            // _activeOffer is replaced meanwhile.
            var activeOffer = _activeOffer;
            if (transactionSucceeded && activeOffer != null)
            {
                activeOffer.Offer.currentTransactionCount++;
                if (activeOffer.Offer.currentTransactionCount >= activeOffer.Offer.maxTransactionNumber)
                {
                    UpdateActiveGameOffer(null, null, true);
                }
            }
        }

        /// <summary>
        /// Refreshes the list, then revalidates an unexpired active offer. It is cleared if it has
        /// left the list, fails the filters, or the server reports no active offer. Otherwise it is
        /// replaced by the server's offer when that offer is in the list.
        /// </summary>
        public async Task ReloadUserOffers()
        {
            if (!_enabled)
            {
                return;
            }

            await _semaphore.WaitAsync();
            try
            {
                // The reload result is ignored; on failure the old list stays and the checks below
                // run against it.
                await TryReloadUserOffers();
                if (_activeOffer != null && _activeOffer.EndTime > DateTime.Now)
                {
                    var offer = _userOffers.FirstOrDefault(o => o.offerId == _activeOffer.Offer.offerId);
                    if (offer == null || !_userOfferFilter.IsMatchedByFilters(offer))
                    {
                        // Listener notification is started here without being awaited, so it may
                        // finish after the semaphore is released.
                        UpdateActiveGameOffer(null, null, false);
                        return;
                    }

                    GameOfferResponse newGameOffer = await _api.CheckActiveOffer();
                    if (newGameOffer != null)
                    {
                        var matchingOffer = _userOffers.Find(o => o.offerId == newGameOffer.offerId);
                        if (matchingOffer != null)
                        {
                            UpdateActiveGameOffer(newGameOffer, matchingOffer, true);
                            return;
                        }
                    }
                    else
                    {
                        //looks like active user offer became invalid
                        UpdateActiveGameOffer(null, null, true);
                    }
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Same flow as ReloadUserOffers, but it awaits listener notifications inside the lock.
        /// When the server reports no active offer, the current one is kept.
        /// </summary>
        public async Task ReloadUserOffersAsync()
        {
            if (!_enabled)
            {
                return;
            }

            await _semaphore.WaitAsync();
            try
            {
                await TryReloadUserOffers();
                if (_activeOffer != null && _activeOffer.EndTime > DateTime.Now)
                {
                    var offer = _userOffers.FirstOrDefault(o => o.offerId == _activeOffer.Offer.offerId);
                    if (offer == null || !_userOfferFilter.IsMatchedByFilters(offer))
                    {
                        await UpdateActiveGameOfferAsync(null, null, false);
                        return;
                    }

                    await CheckActiveOfferAsync();
                }
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Checks neither the semaphore nor the enabled flag; a server offer that is missing from
        /// the cached list is ignored.
        /// </summary>
        public async Task CheckActiveOfferAsync()
        {
            GameOfferResponse newGameOffer = await _api.CheckActiveOffer();
            if (newGameOffer != null)
            {
                var offer = _userOffers.Find(o => o.offerId == newGameOffer.offerId);
                if (offer != null)
                {
                    await UpdateActiveGameOfferAsync(newGameOffer, offer, true);
                }
            }
        }

        /// <summary>
        /// Stops early when the load fails or returns no offers, so then neither the scheduler nor
        /// the active-offer check runs.
        /// </summary>
        private async Task InitializeInternal()
        {
            var reloadSucceed = await TryReloadUserOffers();
            if (!reloadSucceed)
            {
                return;
            }

            if (_userOffers.Count == 0)
            {
                return;
            }

            // Started only after the list is filled, because it reads its intervals from the list;
            // it runs in the background.
            RunTimeFromLoginSheduler();

            GameOfferResponse newGameOffer = await _api.CheckActiveOffer();
            if (newGameOffer != null)
            {
                var offer = _userOffers.Find(o => o.offerId == newGameOffer.offerId);
                if (offer != null)
                {
                    // A restored offer is passed as silent, which marks it Shown.
                    UpdateActiveGameOffer(newGameOffer, offer, true);
                }
            }
        }

        private async void ShowActiveOffer(PersonalOffer activeOffer)
        {
            await _activeOfferChanged.Fire(activeOffer);
        }

        private async void UpdateActiveGameOffer(GameOfferResponse gameOffer, UserOffer offer, bool silent)
        {
            await UpdateActiveGameOfferAsync(gameOffer, offer, silent);
        }

        /// <summary>
        /// Returns without firing when there is nothing to clear. Otherwise it builds a new
        /// PersonalOffer, or null, and fires the event with it. EndTime is now plus the server's
        /// remaining seconds, e.g. 300 gives five minutes from now.
        /// </summary>
        private Task UpdateActiveGameOfferAsync(GameOfferResponse gameOffer, UserOffer offer, bool silent)
        {
            if ((gameOffer == null || offer == null) && _activeOffer == null)
            {
                return TaskUtils.CompletedTask;
            }
            _activeOffer = gameOffer != null && offer != null ? new PersonalOffer
            {
                GameOffer = gameOffer,
                Offer = offer,
                EndTime = DateTime.Now.AddSeconds(gameOffer.timeToFinishInSeconds),
                Shown = silent,
                IsForced = gameOffer.isForced == 1
            } : null;

            return _activeOfferChanged.Fire(_activeOffer);
        }

        /// <summary>
        /// A null response leaves the cached list untouched; success replaces it entirely.
        /// </summary>
        private async Task<bool> TryReloadUserOffers()
        {
            UserOffer[] offers = await _api.GetUserOffers();
            if (offers == null)
            {
                return false;
            }

            _userOffers.Clear();
            _userOffers.AddRange(offers);

            return true;
        }

        /// <summary>
        /// Returns the first trigger of the given type across the cached offers, in list order, or
        /// null.
        /// </summary>
        public Trigger GeTrigger(TriggerType type)
        {
            return _userOffers.Where(o => o != null && o.offerTriggersTypeId != null).SelectMany(o => o.offerTriggersTypeId)
                .FirstOrDefault(t => t.triggerType != null && t.triggerType.triggerType == type);
        }

        /// <summary>
        /// Collects the distinct TimeFromLogin values, sorts them and turns them into deltas.
        /// Values 5, 15, 5 become 5 then 10, so it triggers after 5 and again after 15 in total,
        /// counted from when the scheduler starts.
        /// </summary>
        public async void RunTimeFromLoginSheduler()
        {
            _timeFromLoginShedulerCts = new CancellationTokenSource();
            var intervals = _userOffers
                .Where(o => o != null && o.offerTriggersTypeId != null)
                .SelectMany(o => o.offerTriggersTypeId)
                .Where(t => t.triggerType != null && t.triggerType.triggerType == TriggerType.TimeFromLogin)
                .Select(t => t.value)
                .Distinct().OrderBy(i => i)
                .ToArray();
            try
            {
                for (int i = 0; i < intervals.Count(); i++)
                {
                    var intervalCurrent = intervals[i];
                    if (i > 0)
                    {
                        intervalCurrent = intervals[i] - intervals[i - 1];
                    }
                    await GameTimer.Wait(intervalCurrent * 1000 * 60, _game.FramePulse, _timeFromLoginShedulerCts.Token);
                    // Each mark follows the normal TriggerOffer rules, so an unexpired active
                    // offer turns it into a no-op.
                    await TriggerOffer(TriggerType.TimeFromLogin);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Cancels the scheduler's token; the scheduler catches OperationCanceledException and ends
        /// quietly.
        /// </summary>
        public void Dispose()
        {
            _timeFromLoginShedulerCts?.Cancel();
        }
    }
}
