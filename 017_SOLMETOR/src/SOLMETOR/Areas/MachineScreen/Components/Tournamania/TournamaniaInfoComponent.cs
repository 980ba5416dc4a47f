/*
 * Shows tournament progress messages in the info panel after spins. Tournament events store the
 * current and previous contest info, and a reset event delays the next messages. A lazily built
 * action is attached to the regular-spin-to-idle transition and to entering Idle. It waits a delay
 * scaled by the win lines, then loops, running the info triggers and then the wait action. Each
 * trigger pass compares the rank with the prize distribution size and the previous rank, and
 * queues messages 1.5 s apart. Nothing is built during autospins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Core.Extensions;
using JetBrains.Annotations;
using Evtero.Actions;
using Evtero.Actions.Interval;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.InfoPanel;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.Areas.MachineScreen.Components.Tournamania
{
    [UsedImplicitly]
    public class TournamaniaInfoComponent : Areas.Machine.SlotComponentBase
    {
        readonly SessionEventAggregator _sessionEventAggregator;
        readonly MachinesEventAggregator _machinesEventAggregator;
        /// <summary>
        /// Top-X thresholds; the first one greater than the rank is announced, e.g. rank 7 gives
        /// "TOP 10".
        /// </summary>
        static List<int> TopX = new List<int>
        {
            3,
            5,
            10,
            25,
            50,
            100
        };

        /// <summary>
        /// Both periods are in milliseconds.
        /// </summary>
        const int WaitInfoPeriod = 2000;
        const int NextInfoPeriod = 1500;

        /// <summary>
        /// The last top-X value announced, so the same tier is not repeated.
        /// </summary>
        int _isInTopX;
        bool _isTournamentRunning;
        bool _isAutospin;
        bool _isEnteredPrizePool;
        bool _isInPrizePool;
        bool _isInterrupted;
        /// <summary>
        /// Counts info actions built while in the prize pool; it resets whenever the rank falls
        /// outside the pool.
        /// </summary>
        int _spinsInPrizePool;
        BRITEVEX.Shared.API.Model.Contest.ContestInfoResponse _prevContestInfo;
        BRITEVEX.Shared.API.Model.Contest.ContestInfoResponse _contestInfo;
        ReelsEngine.BaseGame.WaitAction _waitResponseAction;
        AbstractIntervalAction _infoTriggers;
        IDisposable _tournamentSubscribe;
        IDisposable _resetTournamentSubscribe;
        int _resetDelay;

        public TournamaniaInfoComponent(SessionEventAggregator sessionEventAggregator, MachinesEventAggregator machinesEventAggregator)
        {
            _sessionEventAggregator = sessionEventAggregator;
            _machinesEventAggregator = machinesEventAggregator;
        }

        protected override void OnInitialize()
        {
            _waitResponseAction = new ReelsEngine.BaseGame.WaitAction();
            var gsm = GameEnvironment.GameStateMachine;

            GameEnvironment.SlotState.StopAutospins += OnAutospinsStopped;
            GameEnvironment.SlotState.StartAutospins += OnAutospinsStart;
            var transition = StateMachine.RegularSpinToIdle.Action;
            // Registered with order 0 and the parallel order type; the response supplies the
            // win-line count for the delay.
            gsm.RegularSpinToIdle.SetLazyAnimationInOrder(r => CreateTournamentInfoAction(r), 0, ActionOrderType.Parallel);
            // Idle's action has no response, so it always uses the base 2000 ms delay.
            gsm.Idle.EnterAction = CreateTournamentInfoAction(null);
            _tournamentSubscribe = _sessionEventAggregator.Tournament.WeakSubscribe(this, (h, data) =>
            {
                var prevState = _isTournamentRunning;
                _isTournamentRunning = data.Item1;
                _prevContestInfo = _contestInfo;
                _contestInfo = data.Item2;
                // New contest info ends the wait, so the loop runs the triggers again with fresh
                // data; a null payload leaves the wait blocking.
                _waitResponseAction.Skip = data.Item2 != null;
                if (_infoTriggers != null)
                    _infoTriggers.End();
                // When a tournament stops, the panel is hidden and the previous info cleared, so
                // no rank change is computed against an old contest.
                if (prevState && !data.Item1)
                {
                    _machinesEventAggregator.HideInfoPanel.OnNext(Evtero.Unit.Nothing);
                    _prevContestInfo = null;
                }
            });
            _resetTournamentSubscribe = _sessionEventAggregator.TournamentResetInfo.WeakSubscribe(this,
                (h, data) =>
                {
                    ResetActionPlan();
                });
        }

        void ResetActionPlan()
        {
            if (_infoTriggers != null)
            {
                _infoTriggers.End();
            }
            // The next trigger pass then only waits 2000 ms and clears the delay instead of
            // showing messages.
            _resetDelay = TournamaniaInfoComponent.WaitInfoPeriod;
            _waitResponseAction.Skip = true;
        }

        protected override void OnStop()
        {
            if (_infoTriggers != null)
                _infoTriggers.End();
            _isTournamentRunning = false;
        }

        protected override void OnDispose()
        {
            _resetTournamentSubscribe.Dispose();
            _tournamentSubscribe.Dispose();
            _prevContestInfo = null;
            _contestInfo = null;
        }

        void OnAutospinsStopped()
        {
            _isAutospin = false;
        }

        void OnAutospinsStart()
        {
            _isAutospin = true;
        }

        AbstractIntervalAction CreateTournamentInfoAction(SpinResponseEx response)
        {
            // The plan is built inside the LazyAction factory, and that is where the autospin flag
            // and the response are checked.
            return new ReelsEngine.LazyAction(() =>
            {
                if (_isAutospin)
                    return new EmptyIntervalAction();
                _spinsInPrizePool++;
                var currentInfoDelay = TournamaniaInfoComponent.WaitInfoPeriod;
                // Example: 3 win lines give (3 + 1) * 2000 = 8000 ms, more than the base 2000; any
                // win yields at least 4000 ms.
                if (response != null && response.WinLines.Count > 0)
                {
                    var winWait = (response.WinLines.Count + 1) * TournamaniaInfoComponent.WaitInfoPeriod;
                    if (winWait > currentInfoDelay)
                    {
                        currentInfoDelay = winWait;
                    }
                }
                var delay = ReelsEngine.BaseGame.ActionPlans.Delay(currentInfoDelay);
                delay.Done += () =>
                {
                    // A delay that ends before its full time marks the pass as interrupted, which
                    // suppresses the top-X and prize-entry messages.
                    _isInterrupted = delay.ElapsedTime < currentInfoDelay;
                };

                // Stored so that tournament events, resets and OnStop can end the current trigger
                // pass.
                _infoTriggers = GetInfoTriggers();
                var actions = new List<AbstractIntervalAction>
                {
                    delay,
                    new RepeatInterval(new SequenceInterval(new AbstractIntervalAction[]
                    {
                        new RepeatInterval(_infoTriggers),
                        _waitResponseAction
                    }))
                };
                return new SequenceInterval(actions);
            });
        }

        AbstractIntervalAction GetInfoTriggers()
        {
            return new ReelsEngine.LazyAction(() =>
            {
                // Re-arms the wait so the loop blocks until new info or a reset arrives.
                _waitResponseAction.Skip = false;
                if (!_isTournamentRunning)
                {
                    return _waitResponseAction;
                }
                var triggers = new List<AbstractIntervalAction>();
                var currentRank = _contestInfo.userInfoDto.rank;
                var size = _contestInfo.clientContestInfoDto.prizeDistributionSize;
                // Example with size 50: rank 60 or rank -1 gives 50, rank 20 gives 20.
                var currentWinnersSize = currentRank == -1 || currentRank + 1 > size ? size : currentRank;
                if (_resetDelay > 0)
                {
                    triggers.Add(ReelsEngine.BaseGame.ActionPlans.Delay(_resetDelay));
                    triggers.Add(new FuncIntervalAction(() =>
                    {
                        _resetDelay = 0;
                    }, true));
                    return new SequenceInterval(triggers);
                }
                // Rank above size also means currentWinnersSize equals size, e.g. rank 60 shows
                // "50 PLACE IS A PRIZE WINNER!".
                if (currentRank != 0 && currentWinnersSize > 0 && currentRank > size)
                {
                    AddTrigger(triggers, string.Format("{0} PLACE IS A PRIZE WINNER!", currentWinnersSize));
                }
                if (!_contestInfo.userInContest)
                {
                    AddTrigger(triggers, TournamentInfo.SpinAndWin);
                }
                else if (currentRank > 0)
                {
                    if (_prevContestInfo != null)
                    {
                        // Previous rank minus current is positive when moving up: 40 to 25 gives
                        // 15, which is over 10, so "PASSED 15 PEOPLE" is shown.
                        var dif = -currentRank + _prevContestInfo.userInfoDto.rank;
                        if (dif > 10)
                        {
                            AddTrigger(triggers, string.Format(TournamentInfo.PassedXPeople, dif));
                        }
                    }
                    // Within five places of the prize cut: with size 50, ranks 50 to 54.
                    if (currentRank >= size && currentRank - size < 5)
                    {
                        AddTrigger(triggers, TournamentInfo.KeepSpinning);
                    }
                    var nextTopX = TopX.FirstOrDefault(p => currentRank < p);
                    if (!_isInterrupted && nextTopX > 0 && _isInTopX != nextTopX)
                    {
                        _isInTopX = nextTopX;
                        AddTrigger(triggers, string.Format(TournamentInfo.InTopX, nextTopX));
                    }
                    if (currentRank <= size)
                    {
                        _isInPrizePool = true;
                        if (!_isInterrupted && !_isEnteredPrizePool)
                        {
                            _isEnteredPrizePool = true;
                            AddTrigger(triggers, TournamentInfo.InPrizeList);
                        }
                    }
                    else
                    {
                        _isInPrizePool = false;
                        _spinsInPrizePool = 0;
                    }
                    if (_isInPrizePool)
                    {
                        if (_spinsInPrizePool >= 10)
                        {
                            AddTrigger(triggers, TournamentInfo.KeepSpinningForBiggerPrize);
                        }
                    }
                    // Dropping from a prize rank (0 to size) to beyond size resets every
                    // prize-pool flag, so re-entering announces again.
                    if (_prevContestInfo != null && _prevContestInfo.userInfoDto.rank >= 0 && _prevContestInfo.userInfoDto.rank <= size &&
                        currentRank > size)
                    {
                        _spinsInPrizePool = 0;
                        _isInPrizePool = false;
                        _isEnteredPrizePool = false;
                        AddTrigger(triggers, TournamentInfo.OutOfPrizeList);
                    }
                }
                else if (currentRank == 0)
                {
                    AddTrigger(triggers, TournamentInfo.InFirstPlace);
                }

                if (triggers.Count != 0)
                {
                    return new SequenceInterval(triggers);
                }

                // With no messages, the pass is an empty action and the loop moves straight to the
                // wait.
                return new EmptyIntervalAction();
            });
        }

        void AddTrigger(List<AbstractIntervalAction> triggers, string info)
        {
            // Each message goes out at low priority and is followed by a 1500 ms pause before the
            // next one.
            triggers.Add(new FuncIntervalAction(() =>
            {
                _machinesEventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(info, InfoPanelState.Default, InfoPanelPriority.Low));
            }, true));
            triggers.Add(ReelsEngine.BaseGame.ActionPlans.Delay(TournamaniaInfoComponent.NextInfoPeriod));
        }

    }
}
