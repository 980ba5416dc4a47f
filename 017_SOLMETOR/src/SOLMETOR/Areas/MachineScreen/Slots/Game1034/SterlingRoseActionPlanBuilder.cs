/*
 * Builds the timed animation plans a slot machine screen plays for spins, wins, bonus triggers,
 * retriggers and scatters, extending a classic reel builder. Each public builder turns win lines
 * and the visible reel grid into nested sequence and parallel interval actions. Those actions
 * start icon animations, update the info panel, play or duck sounds and pause between steps. Most
 * win paths pass their icon timeline through a shared helper that drives one neon scene object per
 * reel through show and hide states, sized to the icon animation's length. The reel neons also get
 * a spin state when a spin starts and are reset when the reels stop.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.InfoPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using BRITEVEX.Machines.Slots.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
    /// <summary>
    /// Overrides the classic plan builder's hooks; every position in a line is a flat index that is
    /// split into reel and row by the engine's reel count.
    /// </summary>
    class SterlingRoseActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// One neon scene object per reel, indexed by reel number; the first entry also supplies
        /// the show and hide state durations for all of them.
        /// </summary>
        private List<SceneObject> _reelsNeons;

        /// <summary>
        /// Passes every dependency except the neon list through to the base builder unchanged.
        /// </summary>
        public SterlingRoseActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, 
            MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, 
            IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, 
            List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, 
            BetManager betManager, ClassicAnticipationModel anticipationModel, List<SceneObject> reelsNeons)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel )
        {
            _reelsNeons = reelsNeons;
        }

        protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine)
        {
            // Whatever name the base picks for icon 0 is replaced, so icon 0 plays its "anim"
            // action on every reel, row and line.
            string animationName = base.GetAnimationName(iconIndex, reelNumber, lineNumber, winLine);
            if (iconIndex == 0)
            {
                animationName = "anim";
            }
            return animationName;
        }

        public override AbstractIntervalAction BuildSeparateLinesAnimation(List<Line> winLines, List<List<int>> viewReels, IReelSoundModel sounds, bool playWinLineSounds = true)
        {
            var winSound = sounds.GetWinSound();
            // No lines means nothing to show, so an empty action is returned before the win sound
            // or reel config is used.
            if (winLines.Count < 1)
            {
                return new EmptyIntervalAction();
            }
            // Sorts a copy, not the caller's list, so the highest-paying line plays first; for
            // wins of 5, 20 and 10 the order becomes 20, 10, 5.
            var sortedWinLines = winLines.ToList();
            sortedWinLines.Sort((x, y) => y.WinAmount.CompareTo(x.WinAmount));
                                                
            // The win message is wrapped in a parallel group and then followed by a fixed 1500 ms
            // pause before the first line is shown.
            var actions = new List<AbstractIntervalAction>() { InfoPanel.Win(_eventAggregator) };
            actions = new List<AbstractIntervalAction>() { new ParallelInterval(actions), ActionPlans.Delay(1500) };

            var actualReelConfig = engine.ReelConfig;

            // Each line runs the same cycle: hide line graphics, show its info, play its sound,
            // animate its icons with the neons, stop the sound, stop all icon animations, then
            // wait 750 ms.
            foreach (var line in sortedWinLines)
            {
                actions.Add(Lines.HideAll(_linesSceneObject));
                var lineNumber = line.LineIndex;
                actions.Add(CreateInfoPanelAnimation(viewReels, line, sortedWinLines));

                SoundPlayerSceneObject sound = null;
                // With line sounds turned off, sound stays null, so the play, stop and volume
                // steps below are all skipped.
                if (playWinLineSounds)
                {
                    sound = GetLineSound(line, viewReels);
                }
                if (sound != null)
                {
                    actions.Add(ActionPlans.Sounds.Play(sound));
                    if (winSound != null)
                    {
                        // The shared win sound is lowered to 0.6 while this line's own sound plays
                        // and is set back to 1 after the line has finished.
                        actions.Add(new FuncIntervalAction(() => { ((SoundModelSceneObject)winSound).SoundModel.Volume = 0.6f; }, true));
                    }
                }

                var linesAnimations = new List<AbstractIntervalAction>();
                int lineDuration = 0;
                foreach (var iconIndex in line.IconsIndexes)
                {
                    // Flat index to grid cell: with 5 reels, index 12 gives reel 12 % 5 = 2 and
                    // row 12 / 5 = 2, which is then read as viewReels[2][2].
                    var reelNumber = iconIndex % actualReelConfig.ReelCount;
                    var iconNumber = iconIndex / actualReelConfig.ReelCount;

                    var currentIconIndex = viewReels[reelNumber][iconNumber];

                    // A gap cell has no animation to start, but it still makes the line last at
                    // least 1500 ms.
                    if (currentIconIndex == _gapIndex)
                    {
                        lineDuration = Math.Max(lineDuration, 1500);
                        continue;
                    }

                    var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, line);
                    var icon = engine.IconModel.Icon(reelNumber, currentIconIndex, true);
                    // The line lasts as long as its slowest icon animation; actions of 800 and
                    // 1200 ms give a line duration of 1200.
                    lineDuration = Math.Max(lineDuration, icon.Actions[currentAnimationName].DurationInMilliseconds);

                    linesAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                }

                // All icon starts fire together, then the delay holds the step for the longest
                // icon animation.
                var lineAnimations = new SequenceInterval(
                    new ParallelInterval(linesAnimations),
                    ActionPlans.Delay(lineDuration)
                    );

                // The line's win amount and bonus flag choose which neon states run around this
                // line.
                actions.Add(BuildExtendedIconsAnimation(lineAnimations, lineDuration, line.WinAmount, (line as ClassicLine).IsBonus));

                if (sound != null)
                {
                    actions.Add(ActionPlans.Sounds.Stop(sound));
                    if (winSound != null)
                    {
                        actions.Add(new FuncIntervalAction(() => { ((SoundModelSceneObject)winSound).SoundModel.Volume = 1f; }, true));
                    }
                }
                // Stops every icon animation so the next line starts from still icons.
                actions.Add(new FuncIntervalAction(() =>
                {
                    engine.StopAllAnimations();
                }, true));
                actions.Add(ActionPlans.Delay(750));
            }
            // Line graphics are hidden once more after the last line, so none stay on screen when
            // the plan ends.
            actions.Add(Lines.HideAll(_linesSceneObject));

            var winAnimation = new SequenceInterval(actions);

            return winAnimation;
        }

        public override AbstractIntervalAction BuildBonusLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
        {
            // Shows the bonus message, then raises a force unlock and a disable on the bottom
            // panel, in that order, before any icon animates.
            var actions = new List<AbstractIntervalAction>() { InfoPanel.Bonus(_eventAggregator), new FuncIntervalAction(() =>
            {
                _eventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
            }, true), new FuncIntervalAction(() =>
            {
                _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
            }, true) };

            var actualReelConfig = engine.ReelConfig;
            // All lines are cast to the classic line type; clWinLines keeps only the lines that
            // pay more than zero.
            var allWinLines = winLines.Cast<ClassicLine>().ToList();
            var clWinLines = allWinLines.Where(wl => wl.WinAmount > 0d).ToList();

            var maxLineDuration = 0;
            // Starts with an empty action so the sequence has a member even when no line pays.
            var wlAnimations = new List<AbstractIntervalAction> { new EmptyIntervalAction() };
            foreach (var line in clWinLines)
            {
                var lineAnimations = new List<AbstractIntervalAction>();
                var lineNumber = line.LineIndex;
                foreach (var iconIndex in line.IconsIndexes)
                {
                    var reelNumber = iconIndex % actualReelConfig.ReelCount;
                    var iconNumber = iconIndex / actualReelConfig.ReelCount;

                    var currentIconIndex = viewReels[reelNumber][iconNumber];

                    if (currentIconIndex == _gapIndex)
                    {
                        maxLineDuration = Math.Max(maxLineDuration, 1500);
                        continue;
                    }

                    var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, line);
                    var icon = engine.IconModel.Icon(reelNumber, currentIconIndex, true);

                    maxLineDuration = Math.Max(maxLineDuration, icon.Actions[currentAnimationName].DurationInMilliseconds);
                    lineAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                }

                wlAnimations.Add(new ParallelInterval(lineAnimations));
            }

            // The total win and the pause for the slowest icon are added only when at least one
            // line pays.
            if (clWinLines.Count > 0)
            {
                var sumWin = clWinLines.Sum(wl => wl.WinAmount);

                if (sumWin > 0)
                {
                    wlAnimations.Add(InfoPanel.SpinWin(_eventAggregator, sumWin));
                }
                wlAnimations.Add(ActionPlans.Delay(maxLineDuration));
            }
            // The paying lines share one neon pass with a win of 0 and no bonus flag; with a
            // positive bet, 0 is below ten bets, so the base win states are used.
            actions.Add(BuildExtendedIconsAnimation(new SequenceInterval(wlAnimations), maxLineDuration, 0d, false));
            actions.Add(new FuncIntervalAction(() =>
            {
                engine.StopAllAnimations();
            }, true));

            actions.Add(Lines.HideAll(_linesSceneObject));
            actions.Add(ActionPlans.Delay(750));

            // In the second phase only lines flagged as bonus are replayed, one after another,
            // each with its own "BONUS!" message and trigger neons.
            var bonusLines = allWinLines.Where(wl => wl.IsBonus);

            // Reset once before the loop and not inside it, so each bonus line waits for the
            // longest icon animation seen so far across all earlier bonus lines.
            maxLineDuration = 0;
            // This list is started afresh for each bonus line, so a line plays only its own icon
            // animations.
            var slwcWinLineAnimations = new List<AbstractIntervalAction> { new EmptyIntervalAction() };
            foreach (var line in bonusLines)
            {
                slwcWinLineAnimations = new List<AbstractIntervalAction> { new EmptyIntervalAction() };
                var lineAnimations = new List<AbstractIntervalAction>();
                foreach (var iconIndex in line.IconsIndexes)
                {
                    var reelNumber = iconIndex % actualReelConfig.ReelCount;
                    var iconNumber = iconIndex / actualReelConfig.ReelCount;

                    var currentIconIndex = viewReels[reelNumber][iconNumber];

                    if (currentIconIndex == _gapIndex)
                    {
                        maxLineDuration = Math.Max(maxLineDuration, 1500);
                        continue;
                    }

                    var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, line);
                    var icon = engine.IconModel.Icon(reelNumber, currentIconIndex, true);

                    maxLineDuration = Math.Max(maxLineDuration, icon.Actions[currentAnimationName].DurationInMilliseconds);

                    slwcWinLineAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                }

                var lineNumber = line.LineIndex;
                slwcWinLineAnimations.Add(new ParallelInterval(lineAnimations));
                // The message is posted when the sequence reaches this step, after the icon
                // starts.
                slwcWinLineAnimations.Add(new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS!")), true));

                slwcWinLineAnimations.Add(ActionPlans.Delay(maxLineDuration));

                // Passing true selects the trigger neon states, whatever the line pays.
                actions.Add(BuildExtendedIconsAnimation(new SequenceInterval(slwcWinLineAnimations), maxLineDuration, 0d, true));
                actions.Add(new FuncIntervalAction(() =>
                {
                    engine.StopAllAnimations();
                }, true));

                actions.Add(Lines.HideAll(_linesSceneObject));
                actions.Add(ActionPlans.Delay(750));
            }

            // A 50 ms lead-in comes first, then the win sound plays for the whole plan and is
            // stopped at the end.
            var animation = new SequenceInterval(
                new EmptyIntervalAction()
                {
                    DurationInMilliseconds = 50
                },
                ActionPlans.Sounds.Play(sounds.GetWinSound()),
                    new SequenceInterval(actions),
                    ActionPlans.Sounds.Stop(sounds.GetWinSound()));

            return animation;

        }

        /// <summary>
        /// Animates every visible icon listed in bonusIcons, wherever it sits on the grid; the win
        /// lines are not read here.
        /// </summary>
        public override AbstractIntervalAction BuildRetriggerIconsAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds, List<int> bonusIcons)
        {
            var wlAnimations = new List<AbstractIntervalAction>();
            var bonusIconsAnimation = new List<AbstractIntervalAction>();

            for (int reelNumber = 0; reelNumber < viewReels.Count; reelNumber++)
            {
                for (int iconNumber = 0; iconNumber < viewReels[reelNumber].Count; iconNumber++)
                {
                    var currentIconIndex = viewReels[reelNumber][iconNumber];
                    // Each cell of the visible grid is checked against the list of bonus icons.
                    if (bonusIcons.IndexOf(currentIconIndex) != -1)
                    {
                        // No line is passed, so the base naming must cope with a null line, except
                        // for icon 0, which always gets "anim".
                        var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, null);
                        bonusIconsAnimation.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                    }
                }
            }

            var animation = new SequenceInterval(
                new ParallelInterval(bonusIconsAnimation),
                ActionPlans.Delay(3000)
                );
            // A fixed 3000 ms gives the neons a nonzero duration and, with the bonus flag set, the
            // trigger states.
            wlAnimations.Add(BuildExtendedIconsAnimation(animation, 3000, 0d, true));
            wlAnimations.Add(new FuncIntervalAction(() =>
            {
                engine.StopAllAnimations();
            }, true));

            return new SequenceInterval(wlAnimations);
        }

        public override AbstractIntervalAction BuildAutoSpinsLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            // A single line with no win only pauses 1500 ms; the order of checks matters because
            // an empty list would fail on winLines[0].
            if (winLines.Count == 1 && winLines[0].WinAmount <= 0d)
            {
                return ActionPlans.Delay(1500);
            }

            // With no lines the base no-win action from the spin config is used.
            if (winLines.Count < 1)
            {
                return CreateNoWinAction(config);
            }

            var actions = new List<AbstractIntervalAction>() { InfoPanel.Win(_eventAggregator) };

            var winLineAnimations = new List<AbstractIntervalAction>();
            var animationLine = new Line();
            // Distinct collapses cells shared by several lines, so a cell on two winning lines
            // starts its animation once.
            var icons = winLines.SelectMany(l => l.IconsIndexes).Distinct();
            var actualReelConfig = engine.ReelConfig;
            foreach (var icon in icons)
            {
                var reelNumber = icon % actualReelConfig.ReelCount;
                var iconNumber = icon / actualReelConfig.ReelCount;

                var currentIconIndex = viewReels[reelNumber][iconNumber];
                // A new, empty line object is passed instead of a real win line for every cell.
                var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, animationLine);
                winLineAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
            }

            actions.Add(new ParallelInterval(winLineAnimations));
            // One line shows that line's own info panel text; several lines show only their summed
            // win, and only if the sum is above zero.
            if (winLines.Count == 1)
            {
                var line = winLines.First();
                actions.Add(GetInfoPanelAnimation(viewReels, line));
            }
            else
            {
                var sumWin = winLines.Sum(wl => wl.WinAmount);

                if (sumWin > 0)
                {
                    actions.Add(InfoPanel.SpinWin(_eventAggregator, sumWin));
                }
            }

            // The win message, icon starts and info step run together, hold 1500 ms, stop all
            // animations, and then pause 750 ms before the lines are hidden.
            actions = new List<AbstractIntervalAction>()
            {
                new ParallelInterval(actions),
                ActionPlans.Delay(1500),
                new FuncIntervalAction(() => { engine.StopAllAnimations(); }, true),
                ActionPlans.Delay(750)
            };

            // Same outer frame as the other win plans: a 50 ms lead-in, then the win sound is
            // played, the steps run, and the sound is stopped.
            var animation = new SequenceInterval(new EmptyIntervalAction()
            {
                DurationInMilliseconds = 50
            },
            ActionPlans.Sounds.Play(sounds.GetWinSound()),
            new SequenceInterval(
                new SequenceInterval(actions),
                Lines.HideAll(_linesSceneObject)
                ),
            ActionPlans.Sounds.Stop(sounds.GetWinSound()));

            return animation;
        }

        /// <summary>
        /// On a regular free spin all winning cells animate once together; on the last spin the
        /// plan cycles line by line and is wrapped to repeat.
        /// </summary>
        public override AbstractIntervalAction BuildFreeSpinsLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds, bool lastSpin)
        {
            if (winLines.Count < 1)
            {
                return CreateNoWinAction(config);
            }

            var actualReelConfig = engine.ReelConfig;

            var animationsList = new List<AbstractIntervalAction>() { InfoPanel.Win(_eventAggregator) };
            // Only a non-last spin gets the single combined icon animation here.
            if (!lastSpin)
            {//передача анимации на прокрутку при последнем спине в Loop анимации
                var winLineAnimations = new List<AbstractIntervalAction>();
                var animationLine = new Line();
                var icons = winLines.SelectMany(l => l.IconsIndexes).Distinct();
                foreach (var icon in icons)
                {
                    var reelNumber = icon % actualReelConfig.ReelCount;
                    var iconNumber = icon / actualReelConfig.ReelCount;

                    var currentIconIndex = viewReels[reelNumber][iconNumber];
                    var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, animationLine);
                    winLineAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                }

                animationsList.Add(new ParallelInterval(winLineAnimations));

            }
            // Both paths start with the win message, plus the combined icons when there are any,
            // grouped in parallel, then a 1500 ms hold.
            animationsList = new List<AbstractIntervalAction>()
            {
                new ParallelInterval(animationsList),
                ActionPlans.Delay(1500) 
            };
            // Each line gets its own info panel step, icon animations sized by its slowest icon
            // (1500 ms for a gap), a neon pass, a stop and a 750 ms pause.
            if (lastSpin)
            {
                //аниматор инфопанели
                foreach (var line in winLines)
                {
                    animationsList.Add(Lines.HideAll(_linesSceneObject));
                    animationsList.Add(GetInfoPanelAnimation(viewReels, line));

                    var imapActions = new List<AbstractIntervalAction>();
                    int maxLineDuration = 0;
                    foreach (var iconIndex in line.IconsIndexes)
                    {
                        var reelNumber = iconIndex % actualReelConfig.ReelCount;
                        var iconNumber = iconIndex / actualReelConfig.ReelCount;

                        var currentIconIndex = viewReels[reelNumber][iconNumber];
                        if (currentIconIndex == _gapIndex)
                        {
                            maxLineDuration = Math.Max(maxLineDuration, 1500);
                            continue;
                        }

                        var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, line);

                        maxLineDuration = Math.Max(maxLineDuration,
                            engine.IconModel.Icon(reelNumber, currentIconIndex, true).Actions[currentAnimationName].DurationInMilliseconds);

                        imapActions.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                    }

                    var lineAnimation = new SequenceInterval(
                        new ParallelInterval(imapActions),
                        ActionPlans.Delay(maxLineDuration)
                        );

                    // Uses the same neon choice as separate line play: win amount against ten
                    // bets, with the bonus flag taking precedence.
                    animationsList.Add(BuildExtendedIconsAnimation(lineAnimation, maxLineDuration, line.WinAmount, (line as ClassicLine).IsBonus));
                    animationsList.Add(new FuncIntervalAction(() => { engine.StopAllAnimations(); }, true));
                    animationsList.Add(ActionPlans.Delay(750));
                }
            }
            else
            {
                // A non-last spin ends by hiding the line graphics instead of cycling through the
                // lines.
                animationsList.Add(Lines.HideAll(_linesSceneObject));
        }

            AbstractIntervalAction animation =
                new SequenceInterval(animationsList);

            // On the last spin the per-line cycle is wrapped in a repeating action, so the win
            // sound stop after it is reached only when that repeat ends.
            if (lastSpin)
            {
                animation = new RepeatInterval(animation);
            }

            return new SequenceInterval(new EmptyIntervalAction()
            {
                DurationInMilliseconds = 50
            },
            ActionPlans.Sounds.Play(sounds.GetWinSound()),
            animation,
            ActionPlans.Sounds.Stop(sounds.GetWinSound()));
        }

        /// <summary>
        /// Runs the given icon timeline alongside a neon show, hold and hide on every reel, then
        /// posts "empty_st" to every neon once the timeline has finished.
        /// </summary>
        private AbstractIntervalAction BuildExtendedIconsAnimation(AbstractIntervalAction originalAction, int duration, double lineWinAmount, bool isBonus)
        {
            // A zero duration, such as a line made only of cells with no timed icons, returns the
            // timeline with no neon work at all.
            if (duration == 0)
            {
                return originalAction;
            }
            string neonState;
            // A win below ten times the current bet uses the base states; with a bet of 2, a win
            // of 19 uses "win_base_st_" and a win of 20 uses "win_bet_st_".
            if (lineWinAmount < _betManager.CurrentBet.Value * 10)
            {
                neonState = "win_base_st_";
            }
            else
            {
                neonState = "win_bet_st_";
            }
            // The bonus flag overrides the amount check, so the trigger states win even for a
            // large payout.
            if (isBonus)
            {
                neonState = "trigger_st_";
            }


            // The show and hide lengths are read from the first neon's state machine and used for
            // every reel, so all neons must define the chosen prefix with both suffixes.
            int showAnimationDuration = _reelsNeons[0].StateMachine.FindStateById(neonState + "show").EnterAction.DurationInMilliseconds;
            int hideAnimationDuration = _reelsNeons[0].StateMachine.FindStateById(neonState + "hide").EnterAction.DurationInMilliseconds;

            // Any time left over between show and hide is spent holding the shown state; with 2000
            // ms, show 500 and hide 700, the hold is 800 ms.
            int extraDuration = duration - showAnimationDuration - hideAnimationDuration;
            // When show plus hide overrun the duration, the overrun is moved into the hide wait;
            // with 1000 ms, show 500 and hide 700, the hold is -200, so hide becomes 900 and the
            // hold 0.
            if (extraDuration < 0)
            {
                hideAnimationDuration -= extraDuration;
                extraDuration = 0;
                // If the duration is not longer than the show, only the show runs; with 400 ms and
                // show 500, the show wait becomes 400 and the hide wait 0.
                if (duration <= showAnimationDuration)
                {
                    showAnimationDuration = duration;
                    hideAnimationDuration = 0;
                }
            }

            // Each list starts with an empty action so its parallel group has a member even when
            // reelCount is 0.
            var neonAnimations = new List<AbstractIntervalAction>() { new EmptyIntervalAction() };
            var neonAnimations2 = new List<AbstractIntervalAction>() { new EmptyIntervalAction() };
            var neonAnimations3 = new List<AbstractIntervalAction>() { new EmptyIntervalAction() };
            // Loops over reelCount, so _reelsNeons needs at least that many entries; curNeon is
            // copied per pass so each lambda posts to its own reel's neon.
            for (int i = 0; i < reelCount; i++)
            {
                var curNeon = _reelsNeons[i];
                neonAnimations.Add(new FuncIntervalAction(() => curNeon.PostStateMachineEvent(neonState + "show"), true));
                neonAnimations2.Add(new FuncIntervalAction(() => curNeon.PostStateMachineEvent(neonState + "hide"), true));
                neonAnimations3.Add(new FuncIntervalAction(() => curNeon.PostStateMachineEvent("empty_st"), true));
            }

            // The state events are posted at the start of each wait, so the show event fires first
            // and the hide event fires after the show and hold time.
            var showHideAnimation = new SequenceInterval(
                new ParallelInterval(neonAnimations),
                new EmptyIntervalAction(showAnimationDuration),
                new EmptyIntervalAction(extraDuration),
                new ParallelInterval(neonAnimations2),
                new EmptyIntervalAction(hideAnimationDuration));
            // The reset to "empty_st" waits for the icon timeline to end, not for the neon
            // timeline.
            var combineAnimation = new SequenceInterval(originalAction,
                new ParallelInterval(neonAnimations3));

            // The neon timeline and the icon timeline start together and run side by side.
            return new ParallelInterval(showHideAnimation, combineAnimation);
        }

        /// <summary>
        /// Adds a one-shot handler for when the slots stop, then runs the base anticipation action
        /// unchanged.
        /// </summary>
        public override AbstractIntervalAction CheckAnticipationsBehavior(List<List<int>> viewReels, IAnticipationConfig anticipationConfig, ISpinConfig spinConfig, IReelSoundModel sounds)
        {
            var originalAction = base.CheckAnticipationsBehavior(viewReels, anticipationConfig, spinConfig, sounds);

            // Declared before it is assigned so the lambda can refer to itself when it
            // unsubscribes.
            Action slotsStopAction = null;
            slotsStopAction = () =>
            {
                for (int i = 0; i < reelCount; i++)
                {
                    ChangeReelIconsType(i);
                }
                foreach (var neon in _reelsNeons)
                {
                    neon.PostStateMachineEvent("empty_st");
                }
                // Unsubscribes after the first stop, so each plan built here reacts to a single
                // stop only.
                engine.SlotsStoped -= slotsStopAction;
            };
            // The handler is attached when the plan runs, not when it is built, so a plan that is
            // built but never played leaves no handler behind.
            var action = new SequenceInterval(new FuncIntervalAction(() =>
            {
                engine.SlotsStoped += slotsStopAction;
            }, true),
            originalAction);
            return action;
        }
        /// <summary>
        /// Like the bonus plan, this runs in two phases, first the non-scatter lines together and
        /// then each scatter line with a "BONUS!" message, but without any neon passes.
        /// </summary>
        public override AbstractIntervalAction BuildScatterLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
        {
            var actions = new List<AbstractIntervalAction>() { InfoPanel.Bonus(_eventAggregator) };

            var actualReelConfig = engine.ReelConfig;
            var allWinLines = winLines.Cast<ClassicLine>().ToList();
            // Lines not flagged as scatter form the first phase; every line is cast to the classic
            // line type.
            var clWinLines = allWinLines.Where(wl => !wl.IsScater).ToList();

            var maxLineDuration = 0;
            foreach (var line in clWinLines)
            {
                var animations = new List<AbstractIntervalAction>();

                foreach (var iconIndex in line.IconsIndexes)
                {
                    var reelNumber = iconIndex % actualReelConfig.ReelCount;
                    var iconNumber = iconIndex / actualReelConfig.ReelCount;

                    var currentIconIndex = viewReels[reelNumber][iconNumber];

                    if (currentIconIndex == _gapIndex)
                    {
                        maxLineDuration = Math.Max(maxLineDuration, 1500);
                        continue;
                    }

                    var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, line);
                    var icon = engine.IconModel.Icon(reelNumber, currentIconIndex, true);

                    maxLineDuration = Math.Max(maxLineDuration,
                        icon.Actions[currentAnimationName].DurationInMilliseconds);

                    animations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                }

                actions.Add(new ParallelInterval(animations));
            }

            // Shows the scatter win info only when the non-scatter total is above zero, and holds
            // for the slowest icon of those lines.
            if (clWinLines.Count > 0)
            {
                var sumWin = clWinLines.Sum(wl => wl.WinAmount);

                if (sumWin > 0)
                {
                    // Uses the scatter info animation instead of the plain spin win message the
                    // other plans use.
                    actions.Add(CreateScatterWinInfoAnimation(sumWin));
                }
                actions.Add(ActionPlans.Delay(maxLineDuration));
            }

            actions.Add(new FuncIntervalAction(() => { engine.StopAllAnimations(); }, true));
            actions.Add(Lines.HideAll(_linesSceneObject));
            actions.Add(ActionPlans.Delay(750));

            // The delay below is reset once before this loop and only grows from there, so each
            // scatter line waits at least as long as the ones before it.
            var scatterLines = allWinLines.Where(wl => wl.IsScater);

            maxLineDuration = 0;
            foreach (var line in scatterLines)
            {
                var animations = new List<AbstractIntervalAction>();
                foreach (var iconIndex in line.IconsIndexes)
                {
                    var reelNumber = iconIndex % actualReelConfig.ReelCount;
                    var iconNumber = iconIndex / actualReelConfig.ReelCount;

                    var currentIconIndex = viewReels[reelNumber][iconNumber];

                    if (currentIconIndex == _gapIndex)
                    {
                        maxLineDuration = Math.Max(maxLineDuration, 1500);
                        continue;
                    }

                    var currentAnimationName = GetAnimationName(currentIconIndex, reelNumber, iconNumber, line);
                    var icon = engine.IconModel.Icon(reelNumber, currentIconIndex, true);

                    maxLineDuration = Math.Max(maxLineDuration, icon.Actions[currentAnimationName].DurationInMilliseconds);

                    animations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconNumber, currentAnimationName));
                }

                actions.Add(new ParallelInterval(animations));
                // The message is posted after the line's icon starts and before its hold.
                actions.Add(new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS!")), true));

                actions.Add(ActionPlans.Delay(maxLineDuration));
                actions.Add(new FuncIntervalAction(() => { engine.StopAllAnimations(); }, true));
                actions.Add(ActionPlans.Delay(750));
            }

            var animation = new SequenceInterval(new EmptyIntervalAction()
            {
                DurationInMilliseconds = 50
            },
            ActionPlans.Sounds.Play(sounds.GetWinSound()),
                new SequenceInterval(actions),
                ActionPlans.Sounds.Stop(sounds.GetWinSound()));

            return animation;
        }

        /// <summary>
        /// Rewrites the drawable index of every stopped entity in one reel so that values of 10 or
        /// more drop by 10.
        /// </summary>
        private void ChangeReelIconsType(int reel)
        {
            // LineCount from the reel config is used as the number of rows to visit in the reel.
            var lineCount = engine.ReelConfig.LineCount;
            var drawableSlotIndex = engine.EntitiesEngine.GetComponentIndex(ReelsEngine.Components.ComponentNames.DrawableIndex);
            for (int line = 0; line < lineCount; line++)
            {
                var entity = engine.GetStopedEntity(reel, line);
                var val = entity.Get<int>(drawableSlotIndex);
                // A value of 13 becomes 3, while a value of 7 stays 7; the value is written back
                // even when it did not change.
                if (val >= 10) { val -= 10; }//окончательный тип икнонки
                entity.Set(drawableSlotIndex, val);
            }
        }

        /// <summary>
        /// Sends "spin_anim" to every reel neon, then runs the base start spin plan.
        /// </summary>
        public override AbstractIntervalAction BuildStartSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            var baseAction = base.BuildStartSpinPlan(config, sounds, anticipatorConfig);
            return new SequenceInterval(new FuncIntervalAction(() =>
            {
                foreach (var containerNeon in _reelsNeons)
                {
                    containerNeon.PostStateMachineEvent("spin_anim");
                }
            }, true), baseAction);
        }
        /// <summary>
        /// Free spins get the same "spin_anim" event on every neon before the base free spin plan
        /// runs.
        /// </summary>
        public override AbstractIntervalAction BuildFreeSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
        {
            var baseAction = base.BuildFreeSpinPlan(config, sounds, anticipatorConfig);
            return new SequenceInterval(new FuncIntervalAction(() =>
            {
                foreach (var containerNeon in _reelsNeons)
                {
                    containerNeon.PostStateMachineEvent("spin_anim");
                }
            }, true), baseAction);
        }
    }
}
