/*
 * Decides on the client whether a user offer applies to a trigger. IsMatched rejects users with
 * zero experience and offers that do not list the trigger, then passes the offer to
 * IsMatchedByFilters. That method checks the offer's filters against the session's level and
 * balance. Filter types in the server-side list, and unknown types, are accepted without a local
 * check.
 */
namespace BRITEVEX.Shared.PersonalOffers.Service
{
    using System;
    using System.Linq;

    using BRITEVEX.Shared.API.Model.PersonalOffers;
    using BRITEVEX.Shared.Common.Model;

    using XLog;

    public class UserOfferFilter
    {
        #region Static Fields

        private static readonly Logger Log = LogManager.Default.GetLogger("UserOfferFilter");

        /// <summary>
        /// The trigger types for which IsSupported returns true.
        /// </summary>
        private static readonly System.Collections.Generic.IList<TriggerType> SupportedTriggerTypes =
            new[]
            {
                TriggerType.UserClosePaymentPage, TriggerType.RunOutOfMoney, TriggerType.UserLogin,
                TriggerType.UserCloseLevelUpDialog, TriggerType.BeforeLevelUp, TriggerType.TimeFromLogin, 
                TriggerType.ReturnToLobby, TriggerType.RunOutOfCoins, TriggerType.SpecialBonus, 
                TriggerType.After5ThSpin, TriggerType.BeforeTournamentEnds
            };

        /// <summary>
        /// The filter types that IsMatchedByFilters accepts without comparing them to session data.
        /// </summary>
        private static readonly System.Collections.Generic.IList<FilterType> ServerSideFilterTypes =
            new[]
            {
                FilterType.TotalPayments, FilterType.AveragePayments, FilterType.DaysFromInstallationDate,
                FilterType.LastPaymentDate, FilterType.DaysFromLastPayment, FilterType.TransactionCount,
                FilterType.LastPaymentAmount, FilterType.AvailableSnCreditAmount, FilterType.Cheaters,
                FilterType.Optimove, FilterType.Unknown, FilterType.LastLogIn, FilterType.LoyaltyStatus,
                FilterType.LoyaltyPoints, FilterType.UserId
            };

        #endregion

        #region Fields

        private readonly GameSession _gameSession;

        #endregion

        #region Lifecycle

        public UserOfferFilter(GameSession gameSession)
        {
            _gameSession = gameSession;
        }

        #endregion

        #region Public Methods and Operators

        public bool IsSupported(TriggerType triggerType)
        {
            return SupportedTriggerTypes.Contains(triggerType);
        }

        public bool IsMatched(UserOffer offer, TriggerType triggerType)
        {
            // Any experience within 0.00001 of zero counts as zero.
            if (Math.Abs(this._gameSession.Experience) < 0.00001f)
            {
                // User is anonymous. Zero experience is a sign of invalid level
                return false;
            }

            // The offer needs at least one trigger entry whose nested trigger type equals the
            // requested one. Null entries and null nested types never match, and a null trigger
            // list rejects the offer.
            if (offer.offerTriggersTypeId == null
                || offer.offerTriggersTypeId.All(
                    t => t == null || t.triggerType == null || t.triggerType.triggerType != triggerType))
            {
                return false;
            }

            return this.IsMatchedByFilters(offer);
        }

        public bool IsMatchedByFilters(UserOffer offer)
        {
            // A null filter list rejects the offer. An empty list, or one holding only null
            // filters, also returns false, because isMatched starts false and the loop never sets
            // it.
            if (offer.filters == null)
            {
                return false;
            }

            bool isMatched = false;
            // Filters are checked in order and the loop stops at the first failure, so the result
            // is true only when every non-null filter passes.
            foreach (Filter filter in offer.filters.Where(f => f != null))
            {
                if (ServerSideFilterTypes.Contains(filter.FilterType))
                {
                    isMatched = true;
                    continue;
                }

                switch (filter.FilterType)
                {
                    case FilterType.Level:
                        // Both bounds are inclusive: with minValue 10 and maxValue 20, level 20
                        // matches and level 21 stops the loop with false.
                        isMatched = filter.minValue <= this._gameSession.UserInfo.level
                                    && this._gameSession.UserInfo.level <= filter.maxValue;
                        break;
                    case FilterType.Balance:
                        isMatched = filter.minValue <= this._gameSession.Balance
                                    && this._gameSession.Balance <= filter.maxValue;
                        break;
                    default:
                        // Unknown filter types are logged and accepted, so they never reject an
                        // offer.
                        Log.Warn(
                            $"Unknown filter = {filter.FilterType}! either add match rule or add it to ServerSideFilterTypes");
                        isMatched = true;
                        break;
                }

                if (!isMatched)
                {
                    break;
                }
            }

            return isMatched;
        }

        #endregion
    }
}
