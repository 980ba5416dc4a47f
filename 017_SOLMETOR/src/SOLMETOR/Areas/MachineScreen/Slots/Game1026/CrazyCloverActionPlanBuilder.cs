/*
 * Builds the timed action plans for a slot game with a respin feature. It finds respin icons on
 * the visible reels, animates the award, locks the reels that hold those icons, and later restores
 * or clears that lock. FindRespinIcons returns flat positions, and BuildRespinAnimation and
 * BuildRespinRestoreAnimation split them back into reel and row. Both plans end by storing the
 * reels to lock in _lockedReels and handing that list to the anticipation model. At the next spin
 * start, AccelerationReel reads _lockedReels and does not start locked reels spinning until
 * ClearLockedReels empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using SOLMETOR.Core.ActionPlan;
using ActionPlans = SOLMETOR.Core.ActionPlan.ActionPlans;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    class CrazyCloverActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Indices of reels holding a respin icon. It is replaced whole at the end of the respin
        /// and restore plans, emptied by ClearLockedReels, and read at spin start and by
        /// AccelerationReel. A reel appears once per respin icon on it, so it can repeat.
        /// </summary>
        List<int> _lockedReels;

        public CrazyCloverActionPlanBuilder(
            ReelEngine engine,
            SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator,
            int gapIndex, string
            animationName,
            IReelAnimationActivator anticipatorActivator,
            IReelAnimationActivator wildActivator,
            IReelAnimationActivator featureActivator,
            SlotStateProvider slotState,
            List<int> wildIcons,
            List<int> scatterIcons,
            SlotInfoMessage slotInfoMessage,
            IWildEnumerator wildEnumerator,
            BetManager betManager,
            ClassicAnticipationModel anticipationModel)
            :
            base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
            _lockedReels = new List<int>();
        }

        /// <summary>
        /// Icon ids that FindRespinIcons treats as respin icons.
        /// </summary>
        readonly int[] RESPIN_ICONS = new[] { 9, 10 };

        /// <summary>
        /// Scans every reel and row of viewReels and returns one flat index per respin icon,
        /// computed as reel * ReelCount + row. For example, with ReelCount 3, reel 1 row 2 gives 5.
        /// Callers split the index back with / and % by the same ReelCount, so the two must stay in
        /// step. The list is empty when no respin icon is visible.
        /// </summary>
        public List<int> FindRespinIcons(List<List<int>> viewReels)
        {
            var respinIconsPositions = new List<int>();
            for (int reel = 0; reel < viewReels.Count; reel++)
            {
                for (int iconPos = 0; iconPos < viewReels[reel].Count; iconPos++)
                {
                    if (RESPIN_ICONS.Contains(viewReels[reel][iconPos]))
                    {
                        respinIconsPositions.Add(reel * engine.ReelConfig.ReelCount + iconPos);
                    }
                }
            }
            return respinIconsPositions;
        }

        public int LockedReelsCount
        {
            get
            {
                // Reports 0 rather than failing when no list exists.
                return _lockedReels?.Count ?? 0;
            }
        }

        public override AbstractIntervalAction BuildStartSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            return new SequenceInterval(new FuncIntervalAction(() =>
            {
                // The info panel is hidden only in the base game with no reel locked, so it is
                // left as it is during free spins and respins.
                if (!_slotState.IsFreespins && _lockedReels.Count == 0)
                {
                    ClassicActionPlans.InfoPanel.Hide(_eventAggregator).End();
                }
                // Anticipator sound (0, 1) is stopped here if still playing; the scatter and
                // respin plans wait on this same sound.
                var anticipatorSound = sounds.GetAnticipatorSound(0, 1);
                if (anticipatorSound != null && anticipatorSound.Player.State == Evtero.AudioPlayers.PlayerState.Playing)
                {
                    anticipatorSound.Stop();
                }
            }), BuildBaseSpinPlan(config, sounds, anticipatorConfig));
        }

        public override AbstractIntervalAction BuildScatterLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
        {
            var scatterAnimation = base.BuildScatterLineAnimation(winLines, viewReels, config, anticipatorConfig, sounds);
            var respinSound = sounds.GetAnticipatorSound(0, 1);
            // Holds the base scatter animation back until anticipator sound (0, 1) has finished.
            return new SequenceInterval(WaitSoundFinishAction(respinSound), scatterAnimation);
        }

        protected override AbstractIntervalAction CreateScatterWinInfoAnimation(double sumWin)
        {
            // Scatter wins show the summed win with the wild-line info panel text.
            return ClassicActionPlans.InfoPanel.WildLine(_eventAggregator, sumWin, _slotInfoMessage.WildLineText, 0);
        }

        /// <summary>
        /// Plays the respin award in this order: wait for anticipator sound (0, 1), wait 500 ms,
        /// pause sound (0, 2), play the win sound through the line and respin-icon animations, dim
        /// reels with respin icons and light the others. The lock is committed only by the final
        /// action, so nothing sees the new locked reels until the whole plan has run.
        /// </summary>
        public AbstractIntervalAction BuildRespinAnimation(List<List<int>> viewReels, List<Line> winLines, ISpinConfig config, IReelSoundModel soundModel, List<SceneObject> reelsDimmeds, List<SceneObject> reelsLights)
        {
            var respinWinSound = soundModel.GetWinSound();
            var superspinInitSound = new FuncIntervalAction(() =>
            {
                // Sound (0, 2) is paused only when both it and the win sound exist.
                var respinSound = soundModel.GetAnticipatorSound(0, 2);
                if (respinSound != null && respinWinSound != null)
                {
                    respinSound.Player.Pause();
                }
            });
            // Separate line animation in the base game, free-spin line animation otherwise.
            var linesAction = !_slotState.IsFreespins ? BuildSeparateLinesAnimation(winLines, viewReels, soundModel) : BuildFreeSpinsLineAnimation(winLines, viewReels, config, soundModel, false);
            var respinIcons = FindRespinIcons(viewReels);
            var dimmedsCommandsList = new List<AbstractIntervalAction>();
            var animatedCommandsList = new List<AbstractIntervalAction>();
            var blurredReelsCommandList = new List<AbstractIntervalAction>();
            var tempLockedReels = new List<int>();
            // Becomes the longest respin icon animation in milliseconds. It stays 0 when there are
            // no respin icons, leaving only the fixed 500 ms pause. For example, animations of
            // 1200 and 800 ms give 1200, so the wait after the icons is 1700 ms.
            int animationTime = 0;
            foreach (var iconPosition in respinIcons)
            {
                // Splits the flat index from FindRespinIcons: 5 with ReelCount 3 gives reel 1, row
                // 2.
                var reel = iconPosition / engine.ReelConfig.ReelCount;
                var iconPos = iconPosition % engine.ReelConfig.ReelCount;
                var iconIndex = viewReels[reel][iconPos];
                var animationName = GetAnimationName(iconIndex, reel, iconPos);
                var icon = engine.IconModel.Icon(reel, iconIndex);
                animationTime = Math.Max(animationTime, icon.Actions[animationName].DurationInMilliseconds);
                // dimmedsCommandsList collects the icon animations that run first, while
                // animatedCommandsList collects the show_dimmed events that run after the wait.
                dimmedsCommandsList.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reel, iconPos, animationName));
                animatedCommandsList.Add(new FuncIntervalAction(() => reelsDimmeds[reel].PostStateMachineEvent("show_dimmed")));
                tempLockedReels.Add(reel);
            }
            for (int viewReelsIndex = 0; viewReelsIndex < viewReels.Count; viewReelsIndex++)
            {
                if (!tempLockedReels.Contains(viewReelsIndex))
                {
                    // The copy is needed because a C# for loop shares one variable across
                    // iterations; without it, every deferred lambda would read viewReels.Count.
                    var colReelsIndex = viewReelsIndex;
                    blurredReelsCommandList.Add(new FuncIntervalAction(() => reelsLights[colReelsIndex].PostStateMachineEvent("animation_frame")));
                }
            }

            dimmedsCommandsList.Add(ClassicActionPlans.InfoPanel.SetText(_eventAggregator, "RESPIN AWARDED!"));

            var firstConcurrentActions = new ParallelInterval(dimmedsCommandsList);
            var secondConcurrentActions = new ParallelInterval(animatedCommandsList);
            var thirdConcurrentActions = new ParallelInterval(blurredReelsCommandList);
            return new SequenceInterval(
                WaitSoundFinishAction(soundModel.GetAnticipatorSound(0, 1)),
                ActionPlans.Delay(500),
                superspinInitSound,
                ActionPlans.Sounds.Play(respinWinSound),
                linesAction,
                firstConcurrentActions,
                ActionPlans.Delay(animationTime),
                ActionPlans.Delay(500),
                ActionPlans.Sounds.Stop(respinWinSound),
                secondConcurrentActions,
                thirdConcurrentActions,
                new FuncIntervalAction(() =>
                {
                    // Hands the same list object to the anticipation model.
                    _lockedReels = tempLockedReels;
                    (_anticipationModel as CrazyCloverAnticipationModel).LockedReels = _lockedReels;
                })
            );
        }

        /// <summary>
        /// Stops the anticipated spin, then sends hide_dimmed and default_frame to every reel in
        /// reelsDimmeds and reelsLights, locked or not. _lockedReels is left unchanged here.
        /// </summary>
        public AbstractIntervalAction BuildStopRespinPlan(List<List<int>> viewReels, IAnticipationConfig config, ISpinConfig spinConfig, IReelSoundModel sounds, List<SceneObject> reelsDimmeds, List<SceneObject> reelsLights)
        {
            var stopAnticipatedSpin = BuildStopAnticipatedSpinPlan(viewReels, config, spinConfig, sounds);
            var restorationDimmeds = reelsDimmeds.Select(reelDimmed => (AbstractIntervalAction)new FuncIntervalAction(() => reelDimmed.PostStateMachineEvent("hide_dimmed"))).ToList();
            var restorationAnimatedReels = reelsLights.Select(reelLight => (AbstractIntervalAction)new FuncIntervalAction(() => reelLight.PostStateMachineEvent("default_frame"))).ToList();
            return new SequenceInterval(stopAnticipatedSpin, new ParallelInterval(restorationDimmeds), new ParallelInterval(restorationAnimatedReels));
        }

        /// <summary>
        /// Rebuilds the lock shown by viewReels without icon animations, sounds or award text. It
        /// force-unlocks and then disables the bottom panel, waits 1000 ms, dims reels with respin
        /// icons, lights the others, and commits the lock as BuildRespinAnimation does.
        /// </summary>
        public AbstractIntervalAction BuildRespinRestoreAnimation(List<List<int>> viewReels, ISpinConfig spinConfig, IReelSoundModel sounds, List<SceneObject> reelsDimmeds, List<SceneObject> reelsLights)
        {
            var respinIcons = FindRespinIcons(viewReels);
            var tempLockedReels = new List<int>();
            var dimmedReelsCommandList = new List<AbstractIntervalAction>();
            var blurredReelsCommandList = new List<AbstractIntervalAction>();
            foreach (var reel in respinIcons.Select(iconPos => iconPos / engine.ReelConfig.ReelCount))
            {
                dimmedReelsCommandList.Add(new FuncIntervalAction(() => reelsDimmeds[reel].PostStateMachineEvent("show_dimmed")));
                tempLockedReels.Add(reel);
            }
            for (int viewReelsIndex = 0; viewReelsIndex < viewReels.Count; viewReelsIndex++)
            {
                if (!tempLockedReels.Contains(viewReelsIndex))
                {
                    var colReelsIndex = viewReelsIndex;
                    blurredReelsCommandList.Add(new FuncIntervalAction(() => reelsLights[colReelsIndex].PostStateMachineEvent("animation_frame")));
                }
            }
            return new SequenceInterval(
                new FuncIntervalAction(() =>
                {
                    _eventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
                    _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                }),
                ActionPlans.Delay(1000),
                new ParallelInterval(dimmedReelsCommandList),
                new ParallelInterval(blurredReelsCommandList),
                new FuncIntervalAction(() =>
                {
                    _lockedReels = tempLockedReels;
                    (_anticipationModel as CrazyCloverAnticipationModel).LockedReels = _lockedReels;
                })
            );
        }

        protected override AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine)
        {
            // A line with index 0 that is not a scatter is announced as a respin payout; all other
            // lines use the base text.
            if (winLine.LineIndex == 0 && !(winLine as ClassicLine).IsScater)
            {
                var winMessage = string.Format("RESPIN PAYS {0}", winLine.WinAmount.ToShortenedString(6, "#,0"));
                return ClassicActionPlans.InfoPanel.SetText(_eventAggregator, winMessage);
            }
            else return base.GetInfoPanelAnimation(viewReels, winLine);
        }

        protected override AbstractIntervalAction AccelerationReel(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
        {
            // The callback gets a reel index. Unlocked reels start spinning with the given
            // velocity and acceleration time. Locked reels go to StartStopReel when the engine is
            // a CrazyCloverReelEngine, and otherwise are not started at all.
            return ReelAction(engine.ReelConfig.ReelCount, delay, reel =>
            {
                if (!_lockedReels.Contains(reel))
                {
                    engine.Start(reel, velocity, accelerationTime);
                }
                else
                {
                    CrazyCloverReelEngine ccEngine = (engine as CrazyCloverReelEngine);
                    if (ccEngine != null)
                    {
                        ccEngine.StartStopReel(reel);
                    }   
                }
            });
        }

        /// <summary>
        /// Only raises the immediate-stop flag on the anticipation model; nothing in this class
        /// resets it.
        /// </summary>
        public void onImmedeatlyStop()
        {
            (_anticipationModel as CrazyCloverAnticipationModel).IsImmedeatelyStoped = true;
        }

        /// <summary>
        /// Waits until a sound ends by pairing a check with an int.MaxValue wait. The check runs
        /// when the plan plays, not when it is built. If the sound is playing, the PlayingFinished
        /// handler shortens the wait to 1 ms and ends it. If the sound is null or not playing, the
        /// wait ends at once.
        /// </summary>
        AbstractIntervalAction WaitSoundFinishAction(SoundPlayerSceneObject sound)
        {
            var waitAction = new EmptyIntervalAction(int.MaxValue);
            var action = new FuncIntervalAction(() =>
            {
                if (sound != null && sound.Player.State == Evtero.AudioPlayers.PlayerState.Playing)
                {
                    waitAction.DurationInMilliseconds = int.MaxValue;
                    sound.Player.PlayingFinished += () =>
                    {
                        waitAction.DurationInMilliseconds = 1;
                        waitAction.End();
                    };
                }
                else
                {
                    waitAction.DurationInMilliseconds = 1;
                    waitAction.End();
                }
            });
            return new SequenceInterval(action, waitAction);
        }

        /// <summary>
        /// Empties the list in place, so every holder of this list object sees it empty, then
        /// passes the list to the anticipation model again.
        /// </summary>
        public void ClearLockedReels()
        {
            _lockedReels.Clear();
            (_anticipationModel as CrazyCloverAnticipationModel).LockedReels = _lockedReels;
        }
    }
}
