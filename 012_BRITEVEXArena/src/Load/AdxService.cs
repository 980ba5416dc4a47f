/*
 * Reports app and session milestones to an IAdx analytics sink as named events. Root subscribes at
 * construction to launch, resume and deeplink-launch notifications from the RootEventAggregator.
 * Session subscribes to level, registration, sharing, unlock, purchase and loyalty events from the
 * SessionEventAggregator, and it also checks retention once when it is built. Each handler maps
 * one incoming event to one or two SendEvent or SendSaleEvent calls. The only state kept between
 * calls is the last recorded retention day in AppSettings.
 */
using System;
using System.Globalization;
using System.Linq;
using Communicator.Core;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Utils;
using InAppPurchases;

namespace BRITEVEX.Arena.Load
{
    public abstract class AdxService
    {
        protected AdxService()
        {
        }

        public class Root
        {
            readonly IAdx _adx;

            public Root(IAdx adx, RootEventAggregator rootEventAggregator)
            {
                _adx = adx;
                // Resume and normal launch both send the same "launch" event. Handlers receive the
                // subscriber as o instead of capturing this.
                rootEventAggregator.AppResumedReplay.WeakSubscribe(this, (o, e) => o.OnLaunch());
                rootEventAggregator.LaunchedReplay.WeakSubscribe(this, (o, e) => o.OnLaunch());
                rootEventAggregator.LaunchedFromDeeplinkReplay.WeakSubscribe(this, (o, e) => o.OnLaunchFromDeeplink());
            }

            void OnLaunch()
            {
                _adx.SendEvent("launch");
            }

            void OnLaunchFromDeeplink()
            {
                _adx.SendEvent("launchFromDeeplink");
            }
        }

        public class Session
        {
            private readonly IAdx _adx;
            private readonly AppSettings _appSettings;

            public Session(SessionEventAggregator sessionEventAggregator, IAdx adx, AppSettings appSettings)
            {
                _adx = adx;
                _appSettings = appSettings;

                sessionEventAggregator.LevelUp.WeakSubscribe(this, (o, e) => o.OnLevelUp(e));
                sessionEventAggregator.UserRegisteredReplay.WeakSubscribe(this, (o, e) => o.OnUserRegistered(e));
                sessionEventAggregator.FacebookSharing.WeakSubscribe(this, (o, e) => o.OnShare());
                sessionEventAggregator.NewGameUnlocked.WeakSubscribe(this, (o, e) => o.OnGameUnlocked());
                sessionEventAggregator.Purchased.WeakSubscribe(this, (o, e) => o.OnPurchased(e));
                sessionEventAggregator.PurchaseRecovered.WeakSubscribe(this, (o, e) => o.OnPurchaseRecovered(e));
                sessionEventAggregator.StatusChanged.WeakSubscribe(this, (o, e) => o.OnTierUp(e.Item2));

                // Retention is checked only here, once for each Session instance.
                ProcessRetention();
            }

            void OnGameUnlocked()
            {
                _adx.SendEvent("game_unlocked");
            }

            void OnTierUp(LoyaltyStatus status)
            {
                _adx.SendEvent("tier_up", status.ToString());
            }

            void ProcessRetention()
            {
                var retentionDays = new[] { 2, 3, 7, 30 };

                // Once day 30, the last entry, has been recorded, nothing more can be sent, so the
                // date arithmetic is skipped.
                if (_appSettings.LastRecordedRetentionDay.Value >= retentionDays.Last())
                    return;

                var firstRunDate = _appSettings.FirstRunDate;
                // The cast truncates elapsed days, so 7 days and 23 hours counts as 7.
                var today = (int)(DateTime.Now - firstRunDate).TotalDays;

                // The array is ascending and the setting is updated inside the loop, so a late
                // check sends every missed day in order. For example, with the stored value 0 and
                // today at 8, it sends retention_day_2, 3 and 7 and leaves 7 stored.
                foreach (int retentionDay in retentionDays)
                {
                    if (today >= retentionDay && _appSettings.LastRecordedRetentionDay.Value < retentionDay)
                    {
                        _adx.SendEvent("retention_day_" + retentionDay);
                        _appSettings.LastRecordedRetentionDay.Value = retentionDay;
                    }
                }
            }

            void OnShare()
            {
                _adx.SendEvent("fb_share");
            }

            void OnUserRegistered(LoginMode loginMode)
            {
                // A Facebook login sends fb_connect before registered; any other mode sends only
                // registered.
                if (loginMode == LoginMode.FBAuth)
                {
                    _adx.SendEvent("fb_connect");                    
                }
                _adx.SendEvent("registered");
            }

            void OnLevelUp(long level)
            {
                // Only levels 2 and 5 are reported; other levels send nothing.
                if (level == 2)
                {
                    _adx.SendEvent("lvl_2");
                }
                else if (level == 5)
                {
                    _adx.SendEvent("lvl_5");
                }
            }

            void OnPurchased(Tuple<IPayment<PaymentExtra>, TransactionStatusResponse> e)
            {
                // Cost is formatted with two decimals and the invariant culture, so 4.5 becomes
                // "4.50" with a dot whatever the device locale.
                _adx.SendSaleEvent(e.Item2.cost.ToString("F2", CultureInfo.InvariantCulture), e.Item1);
            }

            void OnPurchaseRecovered(Tuple<IPayment<PaymentExtra>, TransactionStatusResponse> e)
            {
                // Recovered purchases are reported exactly like fresh ones.
                _adx.SendSaleEvent(e.Item2.cost.ToString("F2", CultureInfo.InvariantCulture), e.Item1);
            }
        }
    }
}
