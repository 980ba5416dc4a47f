/*
 * Builds the timed reel animations for game 1041 as action trees of sequence, parallel and repeat
 * intervals. Regular line wins get a looping per-line animation with the win sound. Bonus spins
 * first replay the paying lines, then each bonus line with "BONUS!" and scatter-pays messages.
 * Retriggers briefly animate every visible bonus icon. Icon lookups, animation names and the
 * engine, lines object, event aggregator and bet manager all come from ClassicActionPlanBuilder.
 * The builder only returns actions, and nothing runs until the caller plays them.
 */
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using System;
using System.Collections.Generic;
using System.Linq;
using ReelsEngine;
using static ReelsEngine.BaseGame.ActionPlans;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using ActionPlans = ReelsEngine.BaseGame.ActionPlans;
using Line = ReelsEngine.BaseGame.ReelNetAPI.Line;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.InfoPanel;
using Evtero;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    public class MidNightActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// bonusIcons is accepted here but not forwarded to the base constructor; the retrigger
        /// method receives its own bonus icon list as a parameter.
        /// </summary>
        public MidNightActionPlanBuilder(
            ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel, List<int> bonusIcons)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator,
                  wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator,
                  betManager, anticipationModel)
        {
        }

        /// <summary>
        /// Waits 500 ms, starts the win sound, then repeats the separate-lines animation that the
        /// base class builds for the winning lines. Stopping the sound is the last step of the
        /// sequence.
        /// </summary>
        public override AbstractIntervalAction BuildRegularLineAnimation(List<Line> winLines, List<List<int>> viewReels,
            ISpinConfig config, IReelSoundModel sounds)
        {
            var lineSound = sounds.GetWinSound();

            var singleLineAnimation = BuildSeparateLinesAnimation(winLines, viewReels, sounds, false);

            return new SequenceInterval(
                new EmptyIntervalAction
                {
                    DurationInMilliseconds = 500
                },
                Sounds.Play(lineSound),
                new RepeatInterval(singleLineAnimation),
                Sounds.Stop(lineSound)
                );
        }

        /// <summary>
        /// Bonus-spin plan in two phases. First every line with a positive win animates, one line
        /// after another, followed by a delay as long as the longest icon animation seen. Then each
        /// bonus line animates in turn with two info-panel messages.
        /// </summary>
        public override AbstractIntervalAction BuildBonusLineAnimation(
            List<Line> winLines,
            List<List<int>> viewReels, ISpinConfig config,
            IAnticipationConfig anticipatorConfig,
            IReelSoundModel sounds)
        {
            // The opening steps show the bonus info panel, force-unlock the bottom panel and then
            // disable it. They run in that order before any line animation.
            var win = new List<AbstractIntervalAction>
            {
                InfoPanel.Bonus(_eventAggregator),
                new FuncIntervalAction(() => _eventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing)),
                new FuncIntervalAction(() => _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing))
            };

            var reelConfig = engine.ReelConfig;

            // Cast throws InvalidCastException if any win line is not a ClassicLine.
            var iconsWinInfo =
                winLines.Cast<ClassicLine>()
                .ToList();

            var regularLineWinsIconInfo =
                iconsWinInfo
                .Where(wl => wl.WinAmount > 0)
                .ToList();

            var maxWinAnimationDuration = 0;

            foreach (var line in regularLineWinsIconInfo)
            {
                var iconAnimations = new List<AbstractIntervalAction>();

                // IconsIndexes are flat cell numbers. With ReelCount 5, index 7 gives position 7 %
                // 5 = 2 and reelIndex 7 / 5 = 1, so the icon is read from viewReels[2][1].
                foreach (var icon in line.IconsIndexes)
                {
                    var position = icon % reelConfig.ReelCount;
                    var reelIndex = icon/reelConfig.ReelCount;
                    var iconId = viewReels[position][reelIndex];

                    // Gap cells get no animation, but they still make the following delay at least
                    // 1500 ms.
                    if (iconId == _gapIndex)
                    {
                        maxWinAnimationDuration = Math.Max(maxWinAnimationDuration, 1500);
                        continue;
                    }

                    var winAnimationName = GetAnimationName(iconId, position, reelIndex, line);
    
                    // The delay after this phase is the longest win-animation duration across all
                    // icons of all paying lines, not a sum of them.
                    maxWinAnimationDuration = Math.Max(maxWinAnimationDuration, engine.IconModel.Icon(position, iconId, true).Actions[winAnimationName].DurationInMilliseconds);

                    iconAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, position, reelIndex, winAnimationName));

                    if (line.LineIndex != 0)
                    {
                        win.Add(Lines.Show(_linesSceneObject, line.LineIndex));
                    }
                }

                // Each line's icons animate together, and the lines follow one another inside the
                // outer sequence.
                win.Add(new ParallelInterval(iconAnimations));
            }

            // When no line pays, the win total and the delay are both skipped, and the plan goes
            // straight to stopping the animations.
            if (regularLineWinsIconInfo.Count > 0)
            {
                var summaryWin =
                    regularLineWinsIconInfo.Sum(wl => wl.WinAmount);

                if (summaryWin > 0)
                {
                    win.Add(InfoPanel.SpinWin(_eventAggregator, summaryWin));
                }

                win.Add(Delay(maxWinAnimationDuration));
            }

            // Animations are stopped and the lines hidden before the bonus phase, so icons from
            // the first phase do not keep playing under the bonus lines.
            win.Add(
                new FuncIntervalAction(() => { engine.StopAllAnimations(); }));

            win.Add(Lines.HideAll(_linesSceneObject));
            win.Add(ActionPlans.Delay(750));

            // A line can be both bonus and paying, so it can appear in both phases.
            var bonusLines =
                iconsWinInfo
                .Where(wl => wl.IsBonus);

            // Reset once, before the loop, not per line. Each bonus line's delays therefore use
            // the longest duration seen so far, including earlier bonus lines.
            maxWinAnimationDuration = 0;
            foreach (var line in bonusLines)
            {
                var iconAnimations = new List<AbstractIntervalAction>();

                foreach (var icon in line.IconsIndexes)
                {
                    var position = icon % reelConfig.ReelCount;
                    var reelIndex = icon/reelConfig.ReelCount;
                    var iconId = viewReels[position][reelIndex];

                    if (iconId == _gapIndex)
                    {
                        maxWinAnimationDuration = Math.Max(maxWinAnimationDuration, 1500);
                        continue;
                    }

                    var winAnimationName = GetAnimationName(iconId, position, reelIndex, line);
                    

                    maxWinAnimationDuration = Math.Max(maxWinAnimationDuration, engine.IconModel.Icon(position, iconId, true).Actions[winAnimationName].DurationInMilliseconds);

                    iconAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, position, reelIndex, winAnimationName));
                }

                if (line.LineIndex != 0)
                {
                    win.Add(Lines.Show(_linesSceneObject, line.LineIndex));
                }

                win.Add(new ParallelInterval(iconAnimations));
                win.Add(new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS!"))));
                // The duration is split around the scatter-pays message with integer division. For
                // example, 1500 gives two 750 ms delays, and 1501 also gives 750 + 750.
                win.Add(ActionPlans.Delay(maxWinAnimationDuration/2));

                // ScatterPaysText is a format string whose placeholder receives the total bet in
                // shortened form.
                win.Add(new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(string.Format(_slotInfoMessage.ScatterPaysText, _betManager.TotalBet.ToShortenedString())))));
                win.Add(ActionPlans.Delay(maxWinAnimationDuration/2));
                win.Add(new FuncIntervalAction(() => { engine.StopAllAnimations(); }));
                win.Add(Lines.HideAll(_linesSceneObject));
                win.Add(ActionPlans.Delay(750));
            }

            // A 50 ms empty lead comes before the whole bonus sequence.
            return new SequenceInterval(
                new EmptyIntervalAction
                {
                    DurationInMilliseconds = 50
                },
                new SequenceInterval(win));
        }

        /// <summary>
        /// Scans every visible cell twice, in the same order, for icons in bonusIcons. The first
        /// pass starts their win animations together with the win sound, and the second builds the
        /// matching stop actions. The two groups are separated by a fixed 1500 ms delay. If no
        /// bonus icon is visible, only the sound plays and stops.
        /// </summary>
        public override AbstractIntervalAction BuildRetriggerIconsAnimation(List<Line> winLines,
            List<List<int>> viewReels,
            ISpinConfig config, IAnticipationConfig anticipatorConfig,
            IReelSoundModel sounds, List<int> bonusIcons)
        {
            var sequenceBuilder = new List<AbstractIntervalAction>();
            var winAnimations = new List<AbstractIntervalAction>();
            var stopAnimations = new List<AbstractIntervalAction>();

            var winSound = sounds.GetWinSound();

            winAnimations.Add(ActionPlans.Sounds.Play(winSound));

            // viewReels is indexed [position][reelIndex], the same order used to address icons in
            // the engine calls.
            for (var position = 0; position < viewReels.Count; position++)
            {
                for (var reelIndex = 0; reelIndex < viewReels[position].Count; reelIndex++)
                {
                    var iconId = viewReels[position][reelIndex];

                    if (bonusIcons.IndexOf(iconId) == -1)
                        continue;

                     // This overload is called without a line, unlike the line-based phases.
                     var winAnimationName = GetAnimationName(iconId, position, reelIndex);

                    winAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, position, reelIndex,
                        winAnimationName));
                }
            }

            for (var position = 0; position < viewReels.Count; position++)
            {
                for (var reelIndex = 0; reelIndex < viewReels[position].Count; reelIndex++)
                {
                    var iconId = viewReels[position][reelIndex];

                    if (bonusIcons.IndexOf(iconId) == -1)
                        continue;

                    var winAnimationName = GetAnimationName(iconId, position, reelIndex);

                    stopAnimations.Add(ActionPlans.Line.StopAnimationOnIcon(engine, position, reelIndex,
                        winAnimationName));
                }
            }

            stopAnimations.Add(ActionPlans.Sounds.Stop(winSound));

          
            sequenceBuilder.Add(new ParallelInterval(winAnimations));
            sequenceBuilder.Add(ActionPlans.Delay(1500));
            sequenceBuilder.Add(new ParallelInterval(stopAnimations));
            
            return new SequenceInterval(sequenceBuilder);
        }
    }
}
