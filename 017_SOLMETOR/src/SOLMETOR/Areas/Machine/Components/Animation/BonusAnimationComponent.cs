/*
 * Wires bonus-related animations into the game state machine at initialization: the stop animation
 * for a spin that leads to a bonus, the bonus win-line animation, and the win-line animation for
 * the bonus-to-idle transition. Each animation is built lazily from the spin response when its
 * transition runs. A timestamp reset on each request entry lets the stop animation be delayed by
 * whatever part of the configured continue duration is still left.
 */
using System;
using System.Reactive.Subjects;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Transitions;
using ReelNetAPI = ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots;
using SOLMETOR.Core;
using SOLMETOR.Core.Extensions;

namespace SOLMETOR.Areas.Machine.Components.Animation
{
    internal class BonusAnimationComponent : AnimationComponentBase
    {
        protected readonly MachinesEventAggregator _eventAggregator;
        protected readonly StartBonusGameComponent _startBonusGameComponent;

        public BonusAnimationComponent(MachinesEventAggregator eventAggregator, StartBonusGameComponent startBonusGameComponent)
        {
            _eventAggregator = eventAggregator;
            _startBonusGameComponent = startBonusGameComponent;
        }

        protected override void OnInitialize()
        {
            var stateMachine = GameEnvironment.GameStateMachine;
            var apb = GameEnvironment.GetActionPlanBuilder<BaseActionPlanBuilder>();
            // The lambdas below capture this variable, and it is reset each time MakeRequest is
            // entered, so the stop transition can measure the milliseconds elapsed since the
            // request.
            var time = DateTime.Now;
            stateMachine.MakeRequest.Entering +=
                () => { time = DateTime.Now; };

            // Builds the anticipation behaviour for the response's view reels and hands it to
            // RequestToStopRegularSpin, which prepends any remaining delay.
            stateMachine.MakeRequestToStopBonus.SetLazyAnimation(
                r => RequestToStopRegularSpin(apb, r, apb.CheckAnticipationsBehavior(r.ViewReels,
                    GameEnvironment.GameConfig.AnticipationConfig, GetRegularSpinConfig(), GetRegularSoundModel()),
                    (int)(DateTime.Now - time).TotalMilliseconds));
            stateMachine.StopToBonus.SetLazyAnimation(r => CreateBonusAnimation(apb, r));
            // The sound model is passed as a method, so it is resolved only when the line
            // animation is built.
            stateMachine.BonusToIdle.SetLazyAnimationInOrder(r => GetLineAnimation(apb, r, GetRegularSoundModel),
                35);
        }

        private void BottomPanelDisable()
        {
            _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
        }

        protected virtual AbstractIntervalAction CreateBonusAnimation(BaseActionPlanBuilder apb,
            SpinResponseEx response)
        {
            // The bottom panel is disabled first, and then the bonus win lines are animated.
            return
                new SequenceInterval(new FuncIntervalAction(BottomPanelDisable, true),
                    apb.BuildBonusLineAnimation(response.WinLines, response.ViewReels, GetRegularSpinConfig(),
                        GameEnvironment.GameConfig.AnticipationConfig, GetRegularSoundModel()));
        }

        private AbstractIntervalAction GetLineAnimation(BaseActionPlanBuilder apb, SpinResponseEx response,
            Func<ReelsEngine.IReelSoundModel> soundModelFactory)
        {
            return GameEnvironment.SlotState.IsAutospins
                ? CreateAutoSpinsLineAnimation(apb, response, soundModelFactory)
                : CreateLineAnimation(apb, response, soundModelFactory);
        }

        /// <summary>
        /// Autospin lines always use the free-spin config, whatever the regular config holds.
        /// </summary>
        protected virtual AbstractIntervalAction CreateAutoSpinsLineAnimation(BaseActionPlanBuilder apb,
            SpinResponseEx response, Func<ReelsEngine.IReelSoundModel> soundModelFactory)
        {
            return apb.BuildAutoSpinsLineAnimation(response.WinLines, response.ViewReels,
                GameEnvironment.GameConfig.FreeSpinConfig, soundModelFactory());
        }

        protected virtual AbstractIntervalAction CreateLineAnimation(BaseActionPlanBuilder apb,
            SpinResponseEx response, Func<ReelsEngine.IReelSoundModel> soundModelFactory)
        {
            // Bonus classic lines have their WinAmount replaced in place with the bonus game
            // result before the regular line animation is built from the same response.
            foreach (var line in response.WinLines)
            {
                var classicLine = line as ClassicLine;
                if (classicLine != null && classicLine.IsBonus)
                    classicLine.WinAmount = _startBonusGameComponent.BonusResult;
            }
            return apb.BuildRegularLineAnimation(response.WinLines, response.ViewReels, GetRegularSpinConfig(),
                soundModelFactory());
        }
    }
}
