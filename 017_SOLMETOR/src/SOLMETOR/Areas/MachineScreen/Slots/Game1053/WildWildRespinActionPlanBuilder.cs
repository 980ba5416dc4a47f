/*
 * Extends the classic action plan builder with a respin sequence. BuildRespinAction chains one
 * block per respin. Each block replays the win lines, spins, waits a random delay, runs
 * anticipation and credits the win. The chain sits between a step that locks reel index 2 and
 * disables the bottom panel and a step that undoes both. AccelerationReel reads the shared
 * _lockedReel flag: while it is set, reel 2 goes to the respin engine's StartStopReel instead of
 * Start, so that reel does not spin up during respins.
 */
using System;
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine;
using ReelsEngine.BaseGame;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using System.Collections.Generic;
using System.Linq;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using SOLMETOR.Areas.Machine.Info;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinActionPlanBuilder: ClassicActionPlanBuilder
    {
        /// <summary>
        /// True only between the first and last steps of the action BuildRespinAction returns.
        /// </summary>
        private bool _lockedReel;

        private WildWildRespinBalanceComponent _balanceComponent;

        public WildWildRespinActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator,
                                               int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator,
                                               IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons,
                                               SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager,
                                               ClassicAnticipationModel anticipationModel, WildWildRespinBalanceComponent balanceComponent)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, 
                   featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager,
                   anticipationModel)
        {
            _balanceComponent = balanceComponent;
        }

        public AbstractIntervalAction BuildRespinAction(List<Line> winLines, 
                                                        List<List<int>> viewReels, 
                                                        int respinCount,
                                                        IReelSoundModel sounds,
                                                        ISpinConfig config,
                                                        IAnticipationConfig anticipConfig)
        {
            List<AbstractIntervalAction> respinLineAnimationList = new List<AbstractIntervalAction>();

            // Construction of the line animation, spin plan and anticipation is deferred until
            // they run, and these same three instances are placed in every respin block.
            LazyAction winLinesAnimation = new LazyAction(() => BuildFreeSpinsLineAnimation(winLines, viewReels, config, sounds, false));
            LazyAction spinPlan = new LazyAction(() => BuildBaseSpinPlan(config, sounds, anticipConfig));
            LazyAction anticipationAction = new LazyAction(() => CheckAnticipationsBehavior(viewReels, anticipConfig, config, sounds));
            // Sum of all win line amounts as a float. For example, lines of 10 and 5 give 15, and
            // an empty list gives 0. Each respin credits this same amount.
            float oneWinAmount = winLines.Aggregate(0f, (cur, line) => (float)(cur + line.WinAmount));

            for (int respin = 1; respin <= respinCount; respin++)
            {
                // Delay of 500 to 1499 ms, because Random.Next excludes the upper bound. It is
                // chosen per respin and applied between the spin plan and anticipation.
                int respinStopDelay = new Random().Next(500, 1500);
                // Copied because a for-loop variable is shared across iterations; without the
                // copy, every lambda below would see the final value.
                int index = respin;
                string text = "RESPIN";
                // The label is RESPIN for the first respin and any after the third, 2ND RESPIN for
                // the second and 3RD RESPIN for the third.
                if (index == 2)
                {
                    text = "2ND " + text;
                }
                else if (index == 3)
                {
                    text = "3RD " + text;
                }

                // The win sound plays across the line animation and stops after a 500 ms pause.
                // The label shows while the reels spin, and the panel hides after anticipation.
                // The last step reports oneWinAmount × (index + 1) as the resumed win: with 15 per
                // respin, that is 30 after the first respin and 45 after the second.
                AbstractIntervalAction currentRespinAnim = new Sequence(new AbstractAction[]
                {
                    SOLMETOR.Core.ActionPlan.ActionPlans.Sounds.Play(sounds.GetWinSound()),
                    winLinesAnimation,
                    new EmptyIntervalAction(500),
                    SOLMETOR.Core.ActionPlan.ActionPlans.Sounds.Stop(sounds.GetWinSound()),
                    InfoPanel.SetText(_eventAggregator, text),
                    spinPlan,
                    new EmptyIntervalAction(respinStopDelay),
                    anticipationAction,
                    InfoPanel.Hide(_eventAggregator),
                    new FuncIntervalAction(() => _balanceComponent.AddRespinBalance(oneWinAmount), true),
                    new FuncIntervalAction(() => _eventAggregator.SetResumedWinAmount.OnNext(oneWinAmount * (index + 1)), true)
                }).AsInterval();

                respinLineAnimationList.Add(currentRespinAnim);
            }

            // The lock and panel disable run once before all blocks and are undone once after the
            // last block.
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                {
                    _lockedReel = true;
                    _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                }, true),
                new SequenceInterval(respinLineAnimationList),
                new FuncIntervalAction(() =>
                {
                    _lockedReel = false;
                    _eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
                }, true));
        }

        /// <summary>
        /// Reel 2 is routed to StartStopReel only while a respin runs and only if the engine is the
        /// respin engine. With any other engine type, the ?. makes that reel get no start call at
        /// all. Every other reel starts with the given velocity.
        /// </summary>
        protected override AbstractIntervalAction AccelerationReel(ReelEngine eng, int delay, Vector2D velocity, int accelerationTime)
        {
            return ReelAction(eng.ReelConfig.ReelCount, delay, reel =>
            {
                if (reel == 2 && _lockedReel)
                {
                    (eng as WildWildRespinReelEngine)?.StartStopReel(reel);
                }
                else
                {
                    eng.Start(reel, velocity, accelerationTime);
                }
            });
        }
    }
}
