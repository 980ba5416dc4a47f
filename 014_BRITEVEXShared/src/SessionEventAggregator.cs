/*
 * Holds per-session event streams for login, registration, level-ups, purchases, loyalty status,
 * gifts, sharing, tournaments and similar notifications, as Rx subjects that producers push into
 * and consumers subscribe to. Six of them also get a connected replay stream in the constructor,
 * which buffers every value pushed from construction on and replays that history to anyone who
 * subscribes later. The constructor also ties login to event streaming: each GameSession pushed to
 * UserLoggedIn is passed to EventStreamingInitializer.InitGameSession.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Communicator.Core;
using BRITEVEX.Shared;
using Evtero;
using SF.Common.Logging;
using Core.Events;
using InAppPurchases;
using BRITEVEX.Shared.API.Model.Contest;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Utils;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.Shared
{
    public class SessionEventAggregator : EventAggregatorBase
    {
        // Когда пользователь входит по новой сессии, либо когда он меняет состояние выходит из игры/входит в игру
        public readonly ISubject<GameSession> UserLoggedIn = new Subject<GameSession>();
        /// <summary>
        /// Replays every session pushed to UserLoggedIn, so a late subscriber receives all earlier
        /// logins in order, not only the latest.
        /// </summary>
        public readonly IObservable<GameSession> UserLoggedInReplay;

        // Когда пользователь регистрируется 
        public readonly ISubject<LoginMode> UserRegistered = new Subject<LoginMode>();
        public readonly IObservable<LoginMode> UserRegisteredReplay;

        // Когда игрок повысил уровень (приходит новое значение)
        public readonly ISubject<long> LevelUp = new Subject<long>();
        public readonly IObservable<long> LevelUpReplay;

        // Когда игрок закончил шэринг (приходит информация о результате) FacebookSharing
        public readonly ISubject<SharingBase> FacebookSharing = new Subject<SharingBase>();

        // Was new game unlocked (indeces of game unlocks in gameIds array)
        public readonly ISubject<int[]> NewGameUnlocked = new Subject<int[]>();

        public readonly ISubject<GiftModel[]> GiftsCollected = new Subject<GiftModel[]>();

        /// <summary>
        /// Each value pairs a payment with its TransactionStatusResponse.
        /// </summary>
        public readonly ISubject<Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>> Purchased =
            new Subject<Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>>();
        public readonly IObservable<Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>> PurchasedReplay;

        public readonly ISubject<Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>> PurchaseRecovered =
            new Subject<Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>>();
        public readonly IObservable<Tuple<IPayment<PaymentExtra>, TransactionStatusResponse>> PurchaseRecoveredReplay;

        public readonly ISubject<Tuple<LoyaltyStatus, LoyaltyStatus>> StatusChanged =
            new Subject<Tuple<LoyaltyStatus, LoyaltyStatus>>();
        public readonly IObservable<Tuple<LoyaltyStatus, LoyaltyStatus>> StatusChangedReplay;

        /// <summary>
        /// Receives each logged-in GameSession through the subscription set up in the constructor.
        /// </summary>
        private readonly EventStreamingInitializer _eventStreamingInitializer;

        public readonly ISubject<Unit> ClosePaymentPage = new Subject<Unit>();

        public readonly ISubject<Tuple<bool, ContestInfoResponse, int>> Tournament =
            new Subject<Tuple<bool, ContestInfoResponse, int>>();

        public readonly ISubject<double> TournamentEnded = new Subject<double>();

        public readonly ISubject<Unit> TournamentResetInfo = new Subject<Unit>();

        public readonly ISubject<Unit> UpdateGamesInfo = new Subject<Unit>();

        public readonly ISubject<bool> UpdateNewPPBadge = new Subject<bool>();

        public readonly ISubject<Tuple<int, int>> CompleteSpinsCount = new Subject<Tuple<int, int>>();

        /// <summary>
        /// The replays are created before the subscription below because UserLoggedInReplay must
        /// exist when it is subscribed, and the initializer field is set first as well because the
        /// subscription's callback reads it.
        /// </summary>
        public SessionEventAggregator(EventStreamingInitializer eventStreamingInitializer)
        {
            LevelUpReplay = CreateConnectedReplay(LevelUp);
            UserLoggedInReplay = CreateConnectedReplay(UserLoggedIn);
            UserRegisteredReplay = CreateConnectedReplay(UserRegistered);
            PurchasedReplay = CreateConnectedReplay(Purchased);
            PurchaseRecoveredReplay = CreateConnectedReplay(PurchaseRecovered);
            StatusChangedReplay = CreateConnectedReplay(StatusChanged);
            _eventStreamingInitializer = eventStreamingInitializer;

            // Subscribing to the replay rather than the subject means any session it has already
            // recorded also reaches InitGameSession.
            UserLoggedInReplay.WeakSubscribe(this, (o, v) => _eventStreamingInitializer.InitGameSession(v));
        }

        /// <summary>
        /// Attaches a debug log subscriber to nine of the subjects; because of the Conditional
        /// attribute, calls to it are dropped where DEV_BUILD is not defined.
        /// </summary>
        [Conditional("DEV_BUILD")]
        private void SetupLogging()
        {
            LevelUp.Subscribe(_ => LogEvent(nameof(LevelUp)));
            UserLoggedIn.Subscribe(_ => LogEvent(nameof(UserLoggedIn)));
            UserRegistered.Subscribe(_ => LogEvent(nameof(UserRegistered)));
            FacebookSharing.Subscribe(_ => LogEvent(nameof(FacebookSharing)));
            NewGameUnlocked.Subscribe(_ => LogEvent(nameof(NewGameUnlocked)));
            GiftsCollected.Subscribe(_ => LogEvent(nameof(GiftsCollected)));
            Purchased.Subscribe(_=> LogEvent(nameof(Purchased)));
            PurchaseRecovered.Subscribe(_ => LogEvent(nameof(PurchaseRecovered)));
            StatusChanged.Subscribe(_ => LogEvent(nameof(StatusChanged)));
        }
    }
}
