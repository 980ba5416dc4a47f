/*
 * Builds the timed action sequences that animate winning lines, bonus wins and retrigger icons on
 * this slot's reels, extending ClassicActionPlanBuilder. Each method assembles a tree of interval
 * actions (sequences, parallel groups, delays and callbacks) and returns it without playing it, so
 * the caller decides when it runs. Icon animations are started through the reel engine and ended
 * with StopAllAnimations or StopAnimationOnIcon. Line overlays are driven through the lines scene
 * object and the info panel through the event aggregator. Each plan plays the win sound from the
 * supplied sound model before its animations and stops it after them.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.InfoPanel;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using SF.Common.Utils;
using Line = ReelsEngine.BaseGame.ReelNetAPI.Line;
using static ReelsEngine.BaseGame.ActionPlans;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1028
{
    public class RapidFireJackpotActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Forwards every argument except bonusIcons to the classic base builder; bonus icons reach
        /// BuildRetriggerIconsAnimation as a parameter instead.
        /// </summary>
        public RapidFireJackpotActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator,
            IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicAnticipationModel anticipationModel, List<int> bonusIcons)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        /// <summary>
        /// After a 500 ms pause, plays the win sound around a repeat of the per-line animation
        /// built by BuildSeparateLinesAnimation, and stops the sound afterwards.
        /// </summary>
        public override AbstractIntervalAction BuildRegularLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            var winSound = sounds.GetWinSound();
            var singleLinesAnimation = BuildSeparateLinesAnimation(winLines, viewReels, sounds, false);

            return new SequenceInterval(
                new EmptyIntervalAction {DurationInMilliseconds = 500},
                Sounds.Play(winSound),
                new RepeatInterval(singleLinesAnimation),
                Sounds.Stop(winSound)
                );
        }

        /// <summary>
        /// Shows the bonus message, then releases and disables the bottom panel, animates the
        /// paying lines and reports their total, then animates each bonus line with two info-panel
        /// messages, all within one win-sound span.
        /// </summary>
        public override AbstractIntervalAction BuildBonusLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
        {
            var animationSequence =
                new List<AbstractIntervalAction>
                {
                    ClassicActionPlans.InfoPanel.Bonus(_eventAggregator),
                    new FuncIntervalAction(() =>
                    {
                        // Unlock is pushed before disable; each runs as its own step, in list
                        // order, of the outer sequence.
                        _eventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing);
                    }),
                    new FuncIntervalAction(() =>
                    {
                        _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
                    }),
                };

            var reelConfig = engine.ReelConfig;

            var lines = winLines.Cast<ClassicLine>().ToList();
            // Only lines with a positive WinAmount are animated in this first pass; bonus lines
            // among the zero-pay lines come back in the second pass.
            var positiveLines = lines.Where(wl => ((Line) wl).WinAmount > 0).ToList();
            // Tracks the longest icon animation across all paying lines, so the single delay after
            // the loop covers every one of them.
            var longestLineAnimationDuratioInMiliseconds = 0;

            foreach (var line in positiveLines)
            {
                var parallelLineAnimations = new List<AbstractIntervalAction>();

                foreach (var lineIndex in line.IconsIndexes)
                {
                    // Icon indexes are flattened row by row across the reels: with 5 reels, index
                    // 7 gives reel 2 and row 1.
                    var reelNumber = lineIndex%reelConfig.ReelCount;
                    var iconIndex = lineIndex/reelConfig.ReelCount;

                    var iconOnView = viewReels[reelNumber][iconIndex];
                    // A gap position has no icon animation; it adds nothing to the parallel group
                    // but raises the wait to at least 1500 ms.
                    if (iconOnView == _gapIndex)
                    {
                        longestLineAnimationDuratioInMiliseconds = System.Math.Max(longestLineAnimationDuratioInMiliseconds, 1500);
                        continue;
                    }
                    
                    var animationName = GetAnimationName(iconOnView, reelNumber, iconIndex, line);
                    // The duration is read from the named action on the icon model's icon, so
                    // animationName must be a key in its Actions.
                    longestLineAnimationDuratioInMiliseconds = System.Math.Max(longestLineAnimationDuratioInMiliseconds,
                        engine.IconModel.Icon(reelNumber, iconOnView, true).Actions[animationName].DurationInMilliseconds);
                    parallelLineAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconIndex, animationName));
                    if(line.LineIndex!=0)
                        animationSequence.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
                }


                // All icons of one line start together, and successive lines follow one another in
                // the sequence.
                animationSequence.Add(new ParallelInterval(parallelLineAnimations));
            }

            if (positiveLines.Count > 0)
            {
                // Reports one combined SpinWin for all paying lines rather than one per line.
                var lineWin = positiveLines.Sum(wl => ((Line) wl).WinAmount);
                if (lineWin > 0)
                {
                    animationSequence.Add(ClassicActionPlans.InfoPanel.SpinWin(_eventAggregator, lineWin));
                }

                // Waits for the longest animation so every started icon finishes before the stop
                // that follows.
                animationSequence.Add(Delay(longestLineAnimationDuratioInMiliseconds));
            }
            
            // These clearing steps run even when no line paid, resetting icons and overlays and
            // leaving a 750 ms gap before the bonus lines.
            animationSequence.Add(new FuncIntervalAction(() => engine.StopAllAnimations()) );
            animationSequence.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
            animationSequence.Add(Delay(750));            

            // Bonus lines are taken regardless of win amount, so a paying bonus line is animated
            // in both passes.
            var regularScatterLines = lines.Where(wl => (wl.IsBonus));
            // Reset once rather than per line, so each bonus line waits at least as long as the
            // longest animation of the bonus lines before it.
            longestLineAnimationDuratioInMiliseconds = 0;
            foreach (var line in regularScatterLines)
            {
                var parallelLineAnimations = new List<AbstractIntervalAction>();

                foreach (var lineIndex in ((Line)line).IconsIndexes)
                {
                    var reelNumber = lineIndex % reelConfig.ReelCount;
                    var iconIndex = lineIndex / reelConfig.ReelCount;

                    var iconOnView = viewReels[reelNumber][iconIndex];
                    if (iconOnView == _gapIndex)
                    {
                        longestLineAnimationDuratioInMiliseconds = System.Math.Max(longestLineAnimationDuratioInMiliseconds, 1500);
                        continue;
                    }

                    var animationName = GetAnimationName(iconOnView, reelNumber, iconIndex, line);
                    longestLineAnimationDuratioInMiliseconds = System.Math.Max(longestLineAnimationDuratioInMiliseconds,
                        engine.IconModel.Icon(reelNumber, iconOnView, true).Actions[animationName].DurationInMilliseconds);
                    parallelLineAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, iconIndex, animationName));
                }

                if (((Line)line).LineIndex != 0)
                    animationSequence.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, ((Line)line).LineIndex));
                animationSequence.Add(new ParallelInterval(parallelLineAnimations));
                animationSequence.Add(
                    new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS!"))));
                // The wait is split around the scatter-pays message in integer halves: 1500 ms
                // gives 750 + 750, and 1001 ms gives 500 + 500.
                animationSequence.Add(Delay(longestLineAnimationDuratioInMiliseconds/2));
                // ScatterPaysText is used as a format string whose only argument is the shortened
                // total bet.
                animationSequence.Add(
                    new FuncIntervalAction(
                        () =>
                            _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(string.Format(_slotInfoMessage.ScatterPaysText,
                                _betManager.TotalBet.ToShortenedString())))));
                animationSequence.Add(Delay(longestLineAnimationDuratioInMiliseconds / 2));
                animationSequence.Add(
                    new FuncIntervalAction(() => engine.StopAllAnimations()));
                animationSequence.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
                animationSequence.Add(Delay(750));
            }


            // A 50 ms lead-in comes before the win sound, which stops only after the whole bonus
            // sequence has run.
            return new SequenceInterval(new EmptyIntervalAction{DurationInMilliseconds = 50},
                Sounds.Play(sounds.GetWinSound()),
                new SequenceInterval(animationSequence),
                Sounds.Stop(sounds.GetWinSound()));
        }

        /// <summary>
        /// Highlights every visible bonus icon at once for 2200 ms and then stops them, without
        /// using winLines; the win sound starts with the icons and stops with them.
        /// </summary>
        public override AbstractIntervalAction BuildRetriggerIconsAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds,
            List<int> bonusIcons)
        {
            var animationList = new List<AbstractIntervalAction>();
            List<AbstractIntervalAction> startAnimationList = new List<AbstractIntervalAction>();

            var retriggerWinSound = sounds.GetWinSound();
            startAnimationList.Add(Sounds.Play(retriggerWinSound));
            // viewReels is indexed [reel][row], so i is the reel and j the row passed to the
            // engine.
            for (int i = 0; i < viewReels.Count; i++)
            {
                for (int j = 0; j < viewReels[i].Count; j++)
                {
                    int icon = viewReels[i][j];
                    if (bonusIcons.IndexOf(icon) != -1)
                    {
                        // A null line is passed because retrigger icons are found by scanning the
                        // grid, not by a win line.
                        string animationName = GetAnimationName(icon, i, j, null);
                        startAnimationList.Add(ActionPlans.Line.StartAnimationOnIcon(engine, i, j, animationName));
                    }
                }
            }

            List<AbstractIntervalAction> finishAnimationList = new List<AbstractIntervalAction>();
            // Repeats the same scan so each started icon gets a matching stop with the same
            // animation name.
            for (int i = 0; i < viewReels.Count; i++)
            {
                for (int j = 0; j < viewReels[i].Count; j++)
                {
                    int icon = viewReels[i][j];
                    if (bonusIcons.IndexOf(icon) != -1)
                    {
                        string animationName = GetAnimationName(icon, i, j, null);
                        finishAnimationList.Add(ActionPlans.Line.StopAnimationOnIcon(engine, i, j, animationName));
                   }
                }
            }
            // The sound stop joins the parallel stop group, so it ends together with the icon
            // animations.
            finishAnimationList.Add(Sounds.Stop(retriggerWinSound));

            animationList.Add(new ParallelInterval(startAnimationList));
            animationList.Add(Delay(2200));
            animationList.Add(new ParallelInterval(finishAnimationList));

            return new SequenceInterval(animationList);
        }
    }
}
