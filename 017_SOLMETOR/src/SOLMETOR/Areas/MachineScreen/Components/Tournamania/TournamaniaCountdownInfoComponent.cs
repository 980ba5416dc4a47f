/*
 * Keeps a per-second countdown to the next contest and publishes it through the
 * TournamentCountdown stream. OnInitialize reads the gap period and creates a one-second timer.
 * OnStart starts the timer and subscribes to tournament events, but only when the
 * "tournamania:countdown" flag is set. Each event stores the running flag and game id and fetches
 * the countdown from the contest API. Each tick publishes the time, decrements it and now and then
 * re-syncs with the server. Reaching zero hides the panel, forces a task poll and mutes messages
 * for one second.
 */
using System;
using System.Threading.Tasks;
using DynamicConfig;
using JetBrains.Annotations;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Tournamania;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.Areas.MachineScreen.Components.Tournamania
{
    [UsedImplicitly]
    public class TournamaniaCountdownInfoComponent : Areas.Machine.SlotComponentBase
    {
        readonly SessionEventAggregator _sessionEventAggregator;
        readonly MachinesEventAggregator _machinesEventAggregator;
        readonly IContestApi _contestApi;
        readonly ITournamaniaService _tournamaniaService;
        readonly IDynamicConfig _dynamicConfig;
        int _gapPeriod;
        /// <summary>
        /// Threshold in seconds: messages are shown only at or below it, and the re-sync cadence
        /// changes across it.
        /// </summary>
        const int MinPeriodToShow = 60;

        IDisposable _tournamentSubscribe;

        bool _isTournamentRunning;

        Evtero.GameTimer _countdownTimer;
        int _countdownTime;
        int _gameId;
        bool _waitingNext;

        public TournamaniaCountdownInfoComponent(SessionEventAggregator sessionEventAggregator,
            MachinesEventAggregator machinesEventAggregator, IContestApi contestApi, ITournamaniaService tournamaniaService, IDynamicConfig dynamicConfig)
        {
            _sessionEventAggregator = sessionEventAggregator;
            _machinesEventAggregator = machinesEventAggregator;
            _contestApi = contestApi;
            _tournamaniaService = tournamaniaService;
            _dynamicConfig = dynamicConfig;
        }

        protected override void OnInitialize()
        {
            try
            {
                // Any exception while reading the setting falls back to a 7-second gap.
                _gapPeriod = _dynamicConfig.Get<int>("tournamania:gap_period");
            }
            catch
            {
                _gapPeriod = 7;
            }
            // -1 means no known countdown; timer ticks do nothing while the value is negative.
            ResetTime();
            _waitingNext = false;
            _countdownTimer =
                new Evtero.GameTimer(1000, GameViewContext.View.FramePulse, Evtero.GameTimer.TimerMode.ForCount);
            // The timer fires every 1000 ms on the view's frame pulse.
            _countdownTimer.Elapsed += UpdateContestCoundownInfoTimer;
        }

        protected override void OnStart()
        {
            bool countdownEnable;
            if (_dynamicConfig.TryGet("tournamania:countdown", out countdownEnable) && countdownEnable)
            {
                _countdownTimer.Start();
                _tournamentSubscribe = _sessionEventAggregator.Tournament.WeakSubscribe(this, (h, data) =>
                {
                    // On a switch from not running to running, the old countdown is dropped and
                    // the panel hidden before the next contest's time is fetched.
                    if (data.Item1 && !_isTournamentRunning)
                    {
                        ResetTime();
                        HideInfoPanel();
                    }
                    _isTournamentRunning = data.Item1;
                    _gameId = data.Item3;
                    UpdateCountdownTime();
                });
            }
        }

        protected override void OnStop()
        {
            _countdownTimer.Stop();
            // The subscription exists only when the countdown flag was enabled in OnStart, hence
            // the null check.
            _tournamentSubscribe?.Dispose();
            _tournamentSubscribe = null;
        }

        protected override void OnDispose()
        {
            _countdownTimer = null;
        }

        void UpdateContestCoundownInfoTimer()
        {
            if (_countdownTime < 0)
                return;
            // The value is shown before it is decremented. At 1 the panel shows one second, the
            // value drops to 0 and the countdown finishes; the finish resets it to -1, which fails
            // both sync checks.
            ShowMessage(CreateInfoMessage());
            DecreaseTime();
            if (_countdownTime == 0)
            {
                FinishCountdown();
            }
            SyncCountdownTime();
        }

        async void FinishCountdown()
        {
            if (!IsControllerAlive)
            {
                return;
            }
            ResetTime();
            HideInfoPanel();
            // While set, CreateInfoMessage returns empty, so nothing is published for the
            // one-second wait; a stop cancels the wait early and the flag is still cleared.
            _waitingNext = true;
            _tournamaniaService?.ForcePollTasks();
            try
            {
                await Task.Delay(1000, StopToken);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            _waitingNext = false;
        }

        void ResetTime()
        {
            _countdownTime = -1;
        }

        void DecreaseTime()
        {
            _countdownTime--;
        }

        void SyncCountdownTime()
        {
            // Example: 55 and 60 re-sync (multiples of 5 at or below 60), 57 does not; above 60
            // only multiples of 20 such as 80 or 120 re-sync.
            if (_countdownTime <= MinPeriodToShow && _countdownTime % 5 == 0 ||
                _countdownTime > MinPeriodToShow && _countdownTime % 20 == 0)
            {
                UpdateCountdownTime();
            }
        }
        async void UpdateCountdownTime()
        {
            var time = await GetCountdownTimeAsync();
            var countdownTime = time;
            // An already-running countdown gets the gap period added to the server value; the
            // first fetch, made while the value is -1, uses the server value as is.
            if (_countdownTime != -1)
            {
                countdownTime += _gapPeriod;
            }
            // A jump means a new contest. Example with gap 7: local 30, server 120 gives 127. That
            // is above 30 and above 60, and 30 > 7, so the current countdown finishes and 127
            // replaces it. If local were 5, the update is dropped and the local countdown runs on
            // to zero.
            if (_countdownTime != -1 && _countdownTime < MinPeriodToShow && countdownTime > _countdownTime &&
                countdownTime > MinPeriodToShow)
            {
                if (_countdownTime <= _gapPeriod)
                {
                    return;
                }
                // FinishCountdown runs synchronously up to its await, so the assignment below
                // overwrites its reset with the new value.
                FinishCountdown();
            }
            _countdownTime = countdownTime;
        }

        string CreateInfoMessage()
        {
            // Nothing is shown while waiting after a finish, during a running tournament, or with
            // more than 60 seconds left.
            if (_waitingNext || _isTournamentRunning || _countdownTime > MinPeriodToShow)
            {
                return string.Empty;
            }
            return _countdownTime.ToTimeShortString();
        }

        async Task<int> GetCountdownTimeAsync()
        {
            try
            {
                var response = await _contestApi.GetNextContestCountdown(_gameId);
                return response.secondsToStart;
            }
            catch (Exception)
            {
                // A failed request yields -1, which leaves a not-yet-started countdown switched
                // off.
                return -1;
            }
        }

        void HideInfoPanel()
        {
            // Hiding publishes false together with a zero time string.
            _machinesEventAggregator.TournamentCountdown.OnNext(new Tuple<bool, string>(false, 0.ToTimeShortString()));
        }

        void ShowMessage(string info)
        {
            // Empty messages from CreateInfoMessage are dropped here, so hidden states publish
            // nothing.
            if (string.IsNullOrEmpty(info))
                return;
            _machinesEventAggregator.TournamentCountdown.OnNext(new Tuple<bool, string>(true, info));
        }
    }
}
