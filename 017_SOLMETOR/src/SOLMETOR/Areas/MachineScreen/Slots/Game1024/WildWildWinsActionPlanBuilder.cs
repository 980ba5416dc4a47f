using System;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.InfoPanel;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1024
{
    using ActionPlans = ReelsEngine.BaseGame.ActionPlans;

    class WildWildWinsActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Set by the three respin builders below, read by the start-spin steps, and cleared in
        /// AccelerationReel when the respin reel is reached.
        /// </summary>
        private bool _respinExist;
        /// <summary>
        /// True only between BuildRespinRestore and the next BuildRespinIconAnimation step, which
        /// resets it after picking the message.
        /// </summary>
        private bool _respinRestore;

        private const int _respinIcon = 0,
                _respinReel = 1,
                _respinLine = 2;

        public WildWildWinsActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        public override AbstractIntervalAction BuildStartSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                {
                    // During a respin the info panel keeps its message; otherwise it is hidden,
                    // with End() applied to the hide action inside this single step.
                    if (!_respinExist)
                        ClassicActionPlans.InfoPanel.Hide( _eventAggregator).End();
                }),
                BuildBaseSpinPlan(config, sounds, anticipatorConfig));
        }

        protected override AbstractIntervalAction BuildBaseSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            // Animations, lines and the win sound are stopped before the new spin sound starts.
            // The respin icon step comes before SpinStart, so its message and animation are queued
            // ahead of the reels starting.
            return new SequenceInterval(
                new FuncIntervalAction(() => engine.StopAllAnimations()),
                ClassicActionPlans.Lines.HideAll(_linesSceneObject),
                new FuncIntervalAction(() => ActionPlans.Sounds.Stop( sounds.GetWinSound()).End()),
                new LazyAction(() => ReelsEngine.BaseGame.ActionPlans.Sounds.PlayLooping(sounds.GetStartSpinSound())),
                BuildRespinIconAnimation(),
                SpinStart(engine, config.SpinStartDelay, new Vector2D(0, config.SpinSpeed), config.AccelerationDuration)
            );
        }

        public AbstractIntervalAction RespinActivateAction()
        {
            // Sets the flag only when the returned action runs; the auto-spin path prepends it to
            // its line animation so the next spin starts as a respin.
            return new FuncIntervalAction(() => { _respinExist = true; });
        }

        public AbstractIntervalAction BuildRespinRestore()
        {
            // After a 500 ms pause, marks the respin as both pending and restored, then fires Spin
            // so the held spin begins on its own; the restored flag makes the icon step show
            // "RESPIN RESTORED!".
            return new SequenceInterval(
                new EmptyIntervalAction(500),
                new FuncIntervalAction(() =>
                {
                    _respinExist = _respinRestore = true;
                    _eventAggregator.Spin.OnNext(Unit.Nothing);
                })
                );
        }
        public AbstractIntervalAction BuildRespinIconAnimation()
        {
            // The lazy wrapper reads _respinExist when the step runs, not when BuildBaseSpinPlan
            // is called; with no respin pending it yields an empty action.
            return new LazyAction(() =>
            {
                AbstractIntervalAction result = new EmptyIntervalAction();
                if (_respinExist)
                {
                    string msg = _respinRestore ? "RESPIN RESTORED!" : "RESPIN AWARDED!";
                    var infoMgs = ClassicActionPlans.InfoPanel.SetText(_eventAggregator, new InfoPanelMessage(msg, InfoPanelState.Normal, InfoPanelPriority.High));
                    // Reset straight after the text is chosen, so later respins read "RESPIN
                    // AWARDED!" until another restore sets it again.
                    _respinRestore = false;
                    result = new SequenceInterval(infoMgs,
                        ActionPlans.Line.StartAnimationOnIcon(engine, _respinReel, _respinLine, "respin"));
                    // The handler is declared before it is assigned so the lambda can refer to
                    // itself and unsubscribe. It runs once, on the next SlotsStoped, stopping the
                    // respin animation and resetting the info panel priority raised to High for
                    // the message above.
                    Action onSlotsStoped = null;
                    onSlotsStoped = () =>
                                        {
                                            engine.StopAllAnimations();
                                            engine.SlotsStoped -= onSlotsStoped;
                                            _eventAggregator.ResetInfoPanelPriority.OnNext(Unit.Nothing);
                                        };
                    engine.SlotsStoped += onSlotsStoped;
                }
                return result;
            });
        }
        public AbstractIntervalAction BuildRespinWinAnimation(List<Line> winLines, List<List<int>> viewReels, IReelSoundModel sounds)
        {
            // The win sound is fetched once, so the same object is played before the lines and
            // stopped after them.
            var winSound = sounds.GetWinSound();
            var result = BuildSeparateLinesAnimation(winLines, viewReels, sounds, true);
            result = new SequenceInterval(
                new EmptyIntervalAction { DurationInMilliseconds = 500 },
                ActionPlans.Sounds.Play(winSound),
                result,
                ActionPlans.Sounds.Stop(winSound)
            );
            // When the whole sequence finishes, the respin is marked pending and Spin is fired, so
            // the next spin starts automatically after the win display.
            result.Done += () =>
                           {
                               _respinExist = true;
                               _eventAggregator.Spin.OnNext(Unit.Nothing);
                           };

            return result;
        }

        #region Overrides of ClassicActionPlanBuilder

        protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine)
        {
            var result =  base.GetAnimationName(iconIndex, reelNumber, lineNumber, winLine);
            // Icon 0 always plays the "normal" animation, whatever the base would pick; every
            // other icon keeps the base name.
            if (iconIndex == _respinIcon)
                result = "normal";
            return result;
        }
        protected override AbstractIntervalAction AccelerationReel(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
        {
            return ReelAction(engine.ReelConfig.ReelCount, delay, reel =>
            {
                // Whichever branch runs, every reel other than _respinReel is started with the
                // given velocity and acceleration time. During a respin, _respinReel is not
                // started: the flag is cleared and the reel is passed to StartStopReel, which
                // calls the engine's OnReelAccelerated for it. If the engine is not a
                // WildWildWinsReelEngine, that reel is neither started nor reported.
                if (_respinExist)
                {
                    if (reel != _respinReel)
                    {
                        engine.Start(reel, velocity, accelerationTime);
                    }
                    else
                    {
                        // Clearing here ends the respin state, so later calls take the normal
                        // branch.
                        _respinExist = false;
                        var wildWildWinsReelEngine = engine as WildWildWinsReelEngine;
                        if (wildWildWinsReelEngine != null)
                            wildWildWinsReelEngine.StartStopReel(reel);
                    }
                }
                else
                {
                    engine.Start(reel, velocity, accelerationTime);
                }
            });
        }
        #endregion
    }
}
