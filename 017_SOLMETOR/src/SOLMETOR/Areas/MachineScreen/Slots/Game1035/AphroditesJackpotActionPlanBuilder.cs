/*
 * Builds the win-line animation plans for this slot game on top of the classic builder. In the
 * regular animation, win lines with LineIndex 0 take over: the first of them gets the summed win
 * of every line, and only those lines are animated. The separate-lines animation shows all lines
 * at once and waits 1500 ms. Then, for each line from highest win down, it hides the lines,
 * updates the info panel and plays that line's icon animations three times. Info panel text for
 * LineIndex 0 is formatted from WildLineText instead of the base text.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using SOLMETOR.Areas.MachineScreen.Reels;
using JetBrains.Annotations;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using System.Collections.Generic;
using System.Linq;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1035
{
    class AphroditesJackpotActionPlanBuilder : ClassicActionPlanBuilder
    {
        public AphroditesJackpotActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, [NotNull] MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        public override AbstractIntervalAction BuildRegularLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            // Only lines whose LineIndex is 0 are collected; GetInfoPanelAnimation below also
            // gives that index its own text.
            var wildLines = winLines.FindAll(winLine => winLine.LineIndex == 0);
            if (wildLines.Count > 0)
            {
                double wsum = 0;
                foreach (var line in winLines)
                {
                    wsum += line.WinAmount;
                }
                wildLines[0].WinAmount = wsum;
            }
            return base.BuildRegularLineAnimation(wildLines.Count > 0 ? wildLines : winLines, viewReels, config, sounds);
        }
        public override AbstractIntervalAction BuildSeparateLinesAnimation(List<Line> winLines, List<List<int>> viewReels, IReelSoundModel sounds, bool playWinLineSounds = true)
        {
            // With no lines the result is an empty action, so neither the win panel nor any line
            // is shown.
            if (winLines.Count < 1)
            {
                return new EmptyIntervalAction();
            }

            // Sorting a copy leaves the caller's list order intact; the negated comparison puts
            // the largest win first.
            var sortedLines = winLines.ToList();
            sortedLines.Sort((x, y) => -x.WinAmount.CompareTo(y.WinAmount));

            // The win panel and every line's Show are gathered so they can run together as one
            // parallel step.
            var compoundActionPlan = new List<AbstractIntervalAction>
            {
                InfoPanel.Win(_eventAggregator)
            };
            foreach (var line in sortedLines)
            {
                compoundActionPlan.Add(Lines.Show(_linesSceneObject, line.LineIndex));
            }
            // The parallel group is wrapped as the first step of a fresh sequence, followed by the
            // pause, and the per-line steps are appended after it.
            compoundActionPlan = new List<AbstractIntervalAction>
            {
                new ParallelInterval(compoundActionPlan), // Show all lines.
                ActionPlans.Delay(1500) // Wait a little bit.
            };

            var reelConfig = engine.ReelConfig;
            foreach (var line in sortedLines)
            {
                compoundActionPlan.Add(Lines.HideAll(_linesSceneObject)); // Hide all lines.
                compoundActionPlan.Add(CreateInfoPanelAnimation(viewReels, line, sortedLines));


                var lineAnimationActionPlan = new List<AbstractIntervalAction>();
                var maxDuration = 0;
                foreach (var iconIndex in line.IconsIndexes)
                {
                    // Icon indexes are row-major over the visible grid. With 5 reels, index 12 is
                    // reel 12 % 5 = 2, row 12 / 5 = 2.
                    var i = iconIndex % reelConfig.ReelCount;
                    var j = iconIndex / reelConfig.ReelCount;
                    var icon = viewReels[i][j];
                    // Gap cells have no icon animation and are skipped.
                    if (icon == _gapIndex)
                    {
                        continue;
                    }
                    var iconAnimationName = GetAnimationName(icon, i, j, line);
                    var iconSo = engine.IconModel.Icon(i, icon, true);

                    // The running value takes the larger of itself and this icon's duration, then
                    // adds 20 ms, so it grows on every icon. Durations 500, 500 and 300 give
                    // delays of 520, 540 and 560. Icons therefore start one after another, each
                    // followed by that delay.
                    maxDuration = System.Math.Max(maxDuration, iconSo.Actions[iconAnimationName].DurationInMilliseconds) + 20;
                    
                    lineAnimationActionPlan.Add(ActionPlans.Line.StartAnimationOnIcon(engine, i, j, iconAnimationName));
                    lineAnimationActionPlan.Add(ActionPlans.Delay(maxDuration));
                }

                // The same step list is wrapped in three sequences, so the line's icon pass
                // repeats three times in a row.
                for (var i = 0; i < 3; i++) //Play line animation 3 times.
                {
                    compoundActionPlan.Add(new SequenceInterval(lineAnimationActionPlan));
                }

                // Animations are stopped before the next line, so icons of the previous line do
                // not keep playing.
                compoundActionPlan.Add(new FuncIntervalAction(() => engine.StopAllAnimations())); // Stop icons animation.
            }
            compoundActionPlan.Add(Lines.HideAll(_linesSceneObject));

            return new SequenceInterval(compoundActionPlan);
        }

        protected override AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine)
        {
            // After BuildRegularLineAnimation, the index-0 line's WinAmount may already hold the
            // total of all lines, and that total is what gets formatted here.
            if (winLine.LineIndex == 0)
            {
                return InfoPanel.SetText(_eventAggregator, string.Format(_slotInfoMessage.WildLineText, winLine.WinAmount.ToCommaSeparatedString()));
            }
            return base.GetInfoPanelAnimation(viewReels, winLine);
        }
    }
}
