/*
 * Adapts the OneRewardEx SDK object to the shared IOneReward interface, turning its event
 * callbacks into tasks. Initialize, Update and RetriveOneRewardData each start waiting for the
 * SDK's next data-received or error event, then issue their request and return the wait's task.
 * Data completes the task and raises ResponseDataUpdated; an error faults it with a
 * OneRewardException. ShowPopup opens the popup through the thread environment and completes when
 * the popup reports it was closed. Status values and promotions are read straight from the SDK's
 * latest response data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Com.Cie;
using Com.Cie.Events;
using Com.Cie.One.Reward;
using Com.Cie.One.Reward.Models;
using Evtero;
using SF.Common.Logging;
using BRITEVEX.Arena;
using BRITEVEX.Shared;
using BRITEVEX.Shared.TotalRewardsSocial.API.Responses;
using BRITEVEX.Shared.TotalRewardsSocial.Communicator;
using BRITEVEX.Shared.TotalRewardsSocial.Exceptions;
using XLog;
using Event = Com.Cie.Events.Event;

namespace BRITEVEX.Android.Common.TRS
{
    public class AndroidOneReward : IOneReward
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("AndroidOneReward");
        
        private readonly OneRewardEx _oneReward;
        private readonly Activity _activity;
        private readonly Game _game;
        private readonly IThreadEnvironment _threadEnvironment;
        /// <summary>
        /// The device's vendor type, passed to the SDK on Init.
        /// </summary>
        private readonly string _platformName;

        public event Action<int, int> StatusChanged = (c, e) => { };
        public event Action<OneRewardResponse> ResponseDataUpdated = c => { };

        public AndroidOneReward(Activity activity, Game game, IThreadEnvironment threadEnvironment, AndroidDeviceInfo deviceInfo)
        {
            _activity = activity;
            _game = game;
            _threadEnvironment = threadEnvironment;
            _oneReward = new OneRewardEx();

            // Status changes are forwarded as the previous and current status ids read from the
            // latest response data; the event argument itself is not used.
            _oneReward.StatusChanged += e =>
            {
                StatusChanged(_oneReward.OneRewardResponseData.StatusChangeEvent.PreviousStatusId,
                    _oneReward.OneRewardResponseData.Status.StatusId);
            };

            _platformName = deviceInfo.VendorType;
        }

        public int StatusId => _oneReward.OneRewardResponseData.Status.StatusId;
        public bool TrEnabled => _oneReward.OneRewardResponseData.Status.TrEnabled;

        public double StatusPoints => _oneReward.OneRewardResponseData.Status.StatusPoints;

        public double GetStatusPointsUntilStatusUp( int statusId )
        {
            // Returns -1.0 when no status config has arrived or when statusId is not a valid
            // index, and otherwise the MinPoints of that status. For example, with three statuses,
            // id 2 returns the third one's MinPoints and id 3 returns -1.0.
            var stats = this._oneReward?.OneRewardResponseData?.Config?.Statuses;
            if ( stats == null )
                return -1.0;

            if ( statusId < 0 || statusId >= stats.Count )
                return -1.0;

            return stats[statusId].MinPoints;
        }

        public List<BRITEVEX.Shared.TrsPromo.TrsPromotionModel> OneRewardPromotions
        {
            get
            {
                var ret = new List<BRITEVEX.Shared.TrsPromo.TrsPromotionModel>();
                // Without response data the result is an empty list, never null.
                var promotions = this._oneReward?.OneRewardResponseData?.Promotions;
                if ( promotions != null ) {
                    ret = promotions.Select( promo => new BRITEVEX.Shared.TrsPromo.TrsPromotionModel() {
                            id = promo.Id,
                            name = promo.Name,
                            type = promo.Type,
                            description = promo.Description,
                            startTime = promo.StartTime,
                            endTime = promo.EndTime,
                            statusBoostFactor = promo.StatusBoostFactor,
                            statusPointsPromotionMultiplier = promo.StatusPointsMultiplier,
                            rewardCreditsPromotionMultiplier = promo.RewardCreditsMultiplier
                        } )
                        .ToList();
                }

                return ret;
            }
        }
        
        public Task Initialize(string oneRewardUrl, string appKey, string userId, string sessionId, string currency,
            CancellationToken cancellationToken)
        {
            // The wait is subscribed before the SDK call, so a callback raised during or right
            // after Init is not missed.
            var task = WaitCallbackAsync(cancellationToken);

            _oneReward.Init(oneRewardUrl, appKey, userId, sessionId, currency, _platformName);

            return task;
        }

        public Task Update(CancellationToken cancellationToken)
        {
            var task = WaitCallbackAsync(cancellationToken);

            _oneReward.CheckForStatusChange();

            return task;
        }

        public Task RetriveOneRewardData( CancellationToken cancellationToken )
        {
            var task = WaitCallbackAsync( cancellationToken );

            _oneReward.RetrieveOneRewardData();

            return task;
        }

        public Task ShowPopup(CancellationToken cancellationToken, string parameter = "")
        {
            var cts = new TaskCompletionSource<Unit>();
            
            Action<Event> callback = null;
            // The handler removes itself on the close event, so a later popup needs a new
            // ShowPopup call to be observed.
            callback = e =>
            {
                if (e.Data.ToString() == "OneRewardPopupEvent.close")
                {
                    _oneReward.PopupDataReceived -= callback;
                    cts.TrySetResult(Unit.Nothing);
                }
            };
            
            _oneReward.PopupDataReceived += callback;

            // The popup opens through the thread environment with the held activity; the task this
            // returns is not awaited.
            _threadEnvironment.MarshalAsync(() => _oneReward.OpenPopup(_activity, parameter));

            return cts.Task;
        }
        
        public void ClosePopup()
        {
            _threadEnvironment.MarshalAsync( () => _oneReward.ClosePopup());
        }

        /// <summary>
        /// Each call adds its own one-shot pair of handlers, so every wait pending at that moment
        /// completes on the SDK's next data or error event, whichever request caused it.
        /// </summary>
        private Task WaitCallbackAsync(CancellationToken token)
        {
            var cts = new TaskCompletionSource<Unit>();

            // Cancellation completes the task as cancelled, but the handlers stay attached until
            // the next SDK event.
            var registration = token.Register(() => cts.TrySetCanceled());

            Action<Event> received = null;
            Action<Event> errorOccured = null;

            received = e =>
            {
                // Both handlers are removed first, so this wait reacts to one event only.
                _oneReward.DataReceived -= received;
                _oneReward.ErrorOccured -= errorOccured;

                // An exception from a subscriber is logged and swallowed, so the task still
                // completes.
                try
                {
                    if (ResponseDataUpdated != null)
                    {
                        ResponseDataUpdated(new OneRewardResponse()
                        {
                            StatusId = _oneReward.StatusId,
                            OriginalStatusId = (int) _oneReward.OneRewardResponseData.Status.StatusId, 
                            StatusBoostActive = _oneReward.StatusBoostActive,
                            StatusBoostFactorSum = _oneReward.StatusBoostFactorSum
                        });
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Error("OneReward widget Unhandled exception: {0}", ex.Message);
                }

                cts.TrySetResult(Unit.Nothing);
                registration.Dispose();
            };
            
            errorOccured = e =>
            {
                _oneReward.DataReceived -= received;
                _oneReward.ErrorOccured -= errorOccured;

                // After cancellation the task is already cancelled, so no exception is set on it.
                if (!token.IsCancellationRequested)
                {
                    cts.TrySetException(new OneRewardException(
                        string.Format("Request to OneReward failed. Code = {0}, Message = '{1}'", e.ErrorCode,
                            ErrorCodes.GetDescription(e.ErrorCode))));
                }

                registration.Dispose();
            };
            
            _oneReward.DataReceived += received;
            _oneReward.ErrorOccured += errorOccured;

            return cts.Task;
        }
    }
}
