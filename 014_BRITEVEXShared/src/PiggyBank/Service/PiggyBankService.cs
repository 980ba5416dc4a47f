/*
 * Turns the server's piggy bank state into session values and UI flags, and raises GoalReached as
 * the session balance passes configured goals. The goal list holds fractions of a server-supplied
 * baseline: config percentages divided by 100 and sorted ascending, or a single 1.0 when the
 * config key is missing. Initialize starts one refresh, and CompleteInitialize hands back its
 * task. RefreshPiggyBank writes balance and cap into GameSession and picks the next goal.
 * Balance-change events from the session re-check that goal until Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DynamicConfig;
using SF.Common.UI;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.PiggyBank.Service
{
    public class PiggyBankService: IPiggyBankService, IDisposable
    {
        private readonly PiggyBankServiceApiWrapper _api;
        private readonly GameSession _gameSession;
        private readonly GamerSettings _gamerSettings;

        /// <summary>
        /// Server goal amount that each fraction is multiplied by; zero until the first successful
        /// refresh.
        /// </summary>
        private double _goalBaseline;
        private Task _initializeTask;
        private bool _isPiggyBankPopupShown;
        private bool _refreshing;
        private double _nextGoal;
        private bool _showGoalTooltip;
        private readonly List<double> _goalPercentages = new List<double>();

        public event Action<double> GoalReached = a => { };

        public PiggyBankService(PiggyBankServiceApiWrapper api, GameSession gameSession, IDynamicConfig dynamicConfig, GamerSettings gamerSettings)
        {
            _api = api;
            _gameSession = gameSession;
            _gamerSettings = gamerSettings;
            List<object> list;
            if (dynamicConfig.TryGet<List<object>>("piggy_bank:goals", out list))
            {
                // Only entries boxed as int survive OfType, so other numeric types in the config
                // are dropped; for example [100, 50] becomes [0.5, 1.0]. An empty list leaves no
                // fractions, so FindNextGoal yields 0 and GoalReached never fires.
                _goalPercentages.AddRange(list.OfType<int>().Select(v => v / 100.0).OrderBy(v => v));
            }
            else
            {
                _goalPercentages.Add(1);
            }
            // Subscribes for the service's lifetime; Dispose removes the same handler.
            _gameSession.PiggyBankBalanceChanged += OnPiggyBankBalanceChanged;
        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            _gameSession.PiggyBankBalanceChanged -= OnPiggyBankBalanceChanged;
        }
        #endregion

        public bool IsPiggyBankPopupShown { get { return _isPiggyBankPopupShown; } }

        public bool IsPiggyBankInfoTooltipShown 
        {
            get
            {
                // True once the tooltip has been marked shown three times (counter above 2), or at
                // least once this session.
                return _gamerSettings.TimesSeenPiggyBankInfoTooltip.Value > 2 || _gamerSettings.SeenPiggyBankInfoTooltipInThisSession;
            }
        }

        public void Initialize()
        {
            // The ?? keeps repeated calls from starting a second refresh; every caller shares the
            // first task.
            _initializeTask = _initializeTask ?? InitializeInternal();
        }

        public Task CompleteInitialize()
        {
            // Returns null if Initialize has not been called yet, so awaiting it then would fail.
            return _initializeTask;
        }

        public Task<string> GetPiggyBankPaymentToken()
        {
            return _api.GetPiggyBankPaymentToken();
        }

        public Task MarkPiggyBankPopupShown(IViewContext viewContext, System.Threading.CancellationToken stopToken)
        {
            _isPiggyBankPopupShown = true;
            return _api.MarkPiggyBankPopupShown(viewContext, stopToken);
        }

        public void MarkPiggyBankInfoTooltipShown()
        {
            _gamerSettings.TimesSeenPiggyBankInfoTooltip.Value++;
            _gamerSettings.SeenPiggyBankInfoTooltipInThisSession = true;
        }

        public async Task RefreshPiggyBank()
        {
            var result = await _api.GetPiggyBank();
            if (result != null)
            {
                // Set before writing the balance so OnPiggyBankBalanceChanged ignores changes
                // caused by this refresh; the finally clears it even if a step throws.
                _refreshing = true;
                try
                {
                    // Writes the balance only when it differs by more than 0.00001, so float noise
                    // does not count as a change.
                    if (Math.Abs(_gameSession.PiggyBankBalance - result.balance) > 0.00001f)
                    {
                        _gameSession.PiggyBankBalance = result.balance;
                    }
                    _gameSession.PiggyBankCap = result.piggyCap;
                    _goalBaseline = result.goal;
                    // An empty piggy bank (balance under 0.00001) is treated as already shown.
                    _isPiggyBankPopupShown = result.isPiggyBankPopupShown || result.balance < 0.00001f;
                    FindNextGoal();
                }
                finally
                {
                    _refreshing = false;
                }
            }
            else
            {
                // A null response means the fetch failed, and the popup is treated as shown so it
                // is not offered.
                _isPiggyBankPopupShown = true;
            }
        }

        private async Task InitializeInternal()
        {
            await RefreshPiggyBank();
        }

        private void OnPiggyBankBalanceChanged()
        {
            if (_refreshing)
            {
                return;
            }

            // Fires only when a goal exists, the balance has reached it, and the balance was below
            // it when the goal was chosen.
            if (_nextGoal > 0 && _gameSession.PiggyBankBalance - _nextGoal >= 0 && _showGoalTooltip)
            {
                GoalReached(_nextGoal);
                FindNextGoal();
            }
        }

        /// <summary>
        /// Walks the ascending fractions and stops at the first goal above the balance. Baseline
        /// 1000 with [0.5, 1.0]: balance 600 gives goal 1000 and tooltip on; balance 1200 ends on
        /// 1000 with tooltip off, so no further event fires.
        /// </summary>
        private void FindNextGoal()
        {
            var balance = _gameSession.PiggyBankBalance;
            var goal = 0.0;
            foreach (var percentage in _goalPercentages)
            {
                goal = _goalBaseline * percentage;
                if (balance < goal)
                {
                    break;
                }
            }

            _nextGoal = goal;
            _showGoalTooltip = (balance < goal);
        }
    }
}
