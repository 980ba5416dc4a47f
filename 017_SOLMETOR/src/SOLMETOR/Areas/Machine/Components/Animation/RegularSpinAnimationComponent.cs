/*
 * Attaches spin animations to the base-game state machine's transitions: a start-spin plan, an
 * anticipation-aware stop plan, win-line or no-win presentation when a regular spin returns to
 * idle, an empty action after a bonus, and a wait for the reels on immediate stop. Each plan is
 * passed as a lazy factory, so it is built from the spin response when the transition runs. A
 * captured timestamp, reset at spin start, tells the stop transition how long the spin has lasted.
 * Derived components can replace single plans through the protected virtual creators.
 */
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Actions;
using Evtero.Actions.Interval;
using BRITEVEX.Machines.Networking;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using System;
using System.Linq;
using BRITEVEX.Machines;
using Evtero;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame;
using SOLMETOR.Core.Extensions;
using ReelsEngine.BaseGame.StateMachine.Transitions;

namespace SOLMETOR.Areas.Machine.Components.Animation
{
    public class RegularSpinAnimationComponent : AnimationComponentBase
    {
        protected readonly MachinesEventAggregator _eventAggregator;
        protected readonly BetManager _betManager;

        public RegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager)
        {
            this._eventAggregator = eventAggregator;
            this._betManager = betManager;
        }

        protected override void OnInitialize()
        {
            var gameStateMachine = GameEnvironment.GameStateMachine;
            var apb = GameEnvironment.GetActionPlanBuilder<BaseActionPlanBuilder>();

            // Shared by both closures below; it holds the initialization time until the first
            // start-spin animation overwrites it.
            var time = DateTime.Now;

            gameStateMachine.IdleToMakeRequest.SetLazyAnimation(() =>
            {
                // The timestamp action runs in parallel with the start plan, so elapsed time is
                // measured from the moment the spin animation begins.
                return new ParallelInterval(new FuncIntervalAction(() =>
                {
                    time = DateTime.Now;
                }, true), CreateStartSpinAnimation(apb));
            });

            gameStateMachine.MakeRequestToStopRegularSpin.SetLazyAnimation((r) =>
            {
                // The last argument is the elapsed spin time in milliseconds; a start recorded
                // 1.25 seconds before this transition gives 1250.
                return RequestToStopRegularSpin(apb, r, CreateStopAnimation(apb, r), (int)(DateTime.Now - time).TotalMilliseconds);
            });

            gameStateMachine.RegularSpinToIdle.SetLazyAnimationInOrder((r) => GetLineAniamtion(apb, r, GetRegularSoundModel), 30);

            gameStateMachine.BonusToIdle.SetLazyAnimationInOrder((r) => new EmptyIntervalAction(), 30);

            gameStateMachine.ImmediatelyStopToStop.SetLazyAnimation(() => ReelsEngine.BaseGame.ActionPlans.Spin.WaitForSlotStop(GameEnvironment.ReelEngine));
        }

        protected virtual AbstractIntervalAction CreateLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response, Func<IReelSoundModel> soundModelFactory)
        {
            // Checked before the view reels, so a response without win lines shows the no-win
            // panel even when ViewReels is empty.
            if (response.WinLines.Count < 1)
            {
                return CreateNoWinAction();
            }

            // With win lines but no visible reels there is nothing to highlight, so the transition
            // gets an empty action.
            if (response.ViewReels.Count == 0)
            {
                return new EmptyIntervalAction();
            }

            return apb.BuildRegularLineAnimation(response.WinLines, response.ViewReels, GetRegularSpinConfig(), soundModelFactory());
        }

        protected virtual AbstractIntervalAction CreateNoWinAction()
        {
            return ClassicActionPlans.InfoPanel.NoWin(_eventAggregator, this._betManager.CurrentLines, this._betManager.CurrentBet.Value);
        }

        /// <summary>
        /// Unlike the regular path this does not test WinLines, so a losing autospin still reaches
        /// the builder when reels are visible, and it passes the free-spin config instead of the
        /// regular spin config.
        /// </summary>
        protected virtual AbstractIntervalAction CreateAutoSpinsLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response, Func<IReelSoundModel> soundModelFactory)
        {
            if (response.ViewReels.Count == 0)
            {
                return new EmptyIntervalAction();
            }

            return apb.BuildAutoSpinsLineAnimation(response.WinLines, response.ViewReels, GameEnvironment.GameConfig.FreeSpinConfig, soundModelFactory());
        }

        protected virtual AbstractIntervalAction CreateStopAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
        {
            return apb.CheckAnticipationsBehavior(response.ViewReels, GameEnvironment.GameConfig.AnticipationConfig, GetRegularSpinConfig(), GetRegularSoundModel());
        }

        protected virtual AbstractIntervalAction CreateStartSpinAnimation(BaseActionPlanBuilder apb)
        {
            return apb.BuildStartSpinPlan(GetRegularSpinConfig(), GetRegularSoundModel(), GameEnvironment.GameConfig.AnticipationConfig);
        }

        private AbstractIntervalAction GetLineAniamtion(BaseActionPlanBuilder apb, SpinResponseEx response, Func<IReelSoundModel> soundModelFactory)
        {
            // The autospin flag is read when the transition's animation is built, not when the
            // spin started.
            if (!GameEnvironment.SlotState.IsAutospins)
            {
                return CreateLineAnimation(apb, response, soundModelFactory);
            }

            return CreateAutoSpinsLineAnimation(apb, response, soundModelFactory);
        }
    }
}
