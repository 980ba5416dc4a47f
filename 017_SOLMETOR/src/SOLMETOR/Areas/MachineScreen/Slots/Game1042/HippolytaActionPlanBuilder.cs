/*
 * Builds the timed action sequences that play out wins for this slot: ordinary win lines, scatter
 * wins and free-spin wins. Each builder turns win lines and the visible reel grid into a chain of
 * SequenceInterval and ParallelInterval steps. Those steps light the lines, darken the reels
 * through the DarkReels object and post show_border_N events to the border container. They then
 * run the icon animations, wait for the longest icon duration, stop the animations and clear the
 * borders. A winning position N maps to reel N % ReelCount and row N / ReelCount of viewReels. The
 * scatter builder calls the free-spin builder on a retrigger, and all three builders use the
 * overridden GetAnimationName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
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
using SOLMETOR.Areas.Machine.Info;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1042
{
    /// <summary>
    /// Extends the classic builder with two scene objects, a reel-darkening overlay and a
    /// per-position border container, which its overrides drive only by posting state-machine
    /// events.
    /// </summary>
    internal class HippolytaActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Receives show_border_N for each animated position N and hide_all after each line's
        /// cycle.
        /// </summary>
        private readonly SceneObject _bordersContainer;
        /// <summary>
        /// Receives dark_show before the per-line icon cycles start and dark_hide after they end.
        /// </summary>
        private readonly SceneObject _darkReels;

        public HippolytaActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator, int gapIndex, string animationName,
            IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator,
            IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons,
            List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator,
            BetManager betManager, ClassicAnticipationModel anticipationModel, SceneObject bordersContainer, SceneObject darkReels) :
            base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator,
                wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage,
                wildEnumerator, betManager, anticipationModel)
        {
            _bordersContainer = bordersContainer;
            _darkReels = darkReels;
        }

        /// <summary>
        /// Shows all win lines together for 1.5 seconds, then cycles through them one at a time
        /// with icon animations, line sounds and borders under the darkened reels; an empty list
        /// yields an EmptyIntervalAction.
        /// </summary>
        public override AbstractIntervalAction BuildSeparateLinesAnimation(List<Line> winLines,
            List<List<int>> viewReels, IReelSoundModel sounds, bool playWinLineSounds = true)
        {
            var winSound = sounds.GetWinSound();

            if (winLines.Count < 1)
            {
                return new EmptyIntervalAction();
            }

            var allLines = winLines.ToList();
            allLines.Sort((x, y) => (x.LineIndex == 0 && x.IconsIndexes.Count < 3)
                ? 1
                : (y.LineIndex == 0 && y.IconsIndexes.Count < 3)
                    ? -1
                    : y.WinAmount.CompareTo(x.WinAmount));

            // The win info panel step and every line display start together in one
            // ParallelInterval, followed by a fixed 1500 ms pause.
            var animations = new List<AbstractIntervalAction> {ClassicActionPlans.InfoPanel.Win(_eventAggregator)};
            foreach (var winLine in allLines)
            {
                animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, winLine.LineIndex));
            }

            animations = new List<AbstractIntervalAction>
            {
                new ParallelInterval(animations),
                ActionPlans.Delay(1500)
            };

            var reelConfig = engine.ReelConfig;

            animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
            
            animations.Add(new FuncIntervalAction(() => 
                _darkReels.PostStateMachineEvent("dark_show")));

            foreach (var winLine in allLines)
            {
                // The info panel update for a line comes before its sound and icons, so it's
                // already shown while that line animates.
                animations.Add(CreateInfoPanelAnimation(viewReels, winLine, allLines));
                SoundPlayerSceneObject soundPlayer = null;

                if (playWinLineSounds)
                {
                    // A line sound is looked up only when playWinLineSounds is true; with no
                    // sound, the volume ducking below is skipped too.
                    soundPlayer = GetLineSound(winLine, viewReels);
                }

                if (soundPlayer != null)
                {
                    animations.Add(ActionPlans.Sounds.Play(soundPlayer));

                    if (winSound != null)
                    {
                        // Lowers the general win sound to 0.6 while the line sound plays; it goes
                        // back to 1 after the icon delay.
                        animations.Add(new FuncIntervalAction(() => winSound.SoundModel.Volume = 0.6f));
                    }
                }

                var iconsActions = new List<AbstractIntervalAction>();
                var iconCorrectActions = new List<AbstractIntervalAction>();
                // Longest icon animation on this line in milliseconds; the wait after starting the
                // icons uses it, so the next line doesn't cut them short.
                var maxIconDuration = 0;

                foreach (var icon in winLine.IconsIndexes)
                {
                    // With ReelCount 5, position 7 is reel 7 % 5 = 2, row 7 / 5 = 1.
                    var reel = icon % reelConfig.ReelCount;
                    var positionInReel = icon / reelConfig.ReelCount;
                    var iconIndex = viewReels[reel][positionInReel];

                    // Gap cells get no icon animation, but they still hold the line for at least
                    // 1500 ms.
                    if (iconIndex == _gapIndex)
                    {
                        maxIconDuration = Math.Max(maxIconDuration, 1500);
                        continue;
                    }

                    var animationName = GetAnimationName(iconIndex, reel, positionInReel, winLine);
                    var iconScene = engine.IconModel.Icon(reel, iconIndex, true);
                    maxIconDuration = Math.Max(maxIconDuration, iconScene.Actions[animationName].DurationInMilliseconds);

                    // The lambda captures this iteration's icon, so each event names its own
                    // position, e.g. show_border_7.
                    iconCorrectActions.Add(new FuncIntervalAction(() => 
                        _bordersContainer.PostStateMachineEvent("show_border_" + icon)));
                    iconsActions.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reel, positionInReel, animationName));
                }

                // Border events fire one after another, then all icon animations start together.
                animations.Add(new SequenceInterval(iconCorrectActions));
                animations.Add(new ParallelInterval(iconsActions));
                animations.Add(ActionPlans.Delay(maxIconDuration));

                if (soundPlayer != null)
                {
                    animations.Add(ActionPlans.Sounds.Stop(soundPlayer));

                    if (winSound != null)
                    {
                        animations.Add(new FuncIntervalAction(() => winSound.SoundModel.Volume = 1f));
                    }
                }

                // After the wait, animations are stopped and 750 ms pass, then the borders are
                // cleared before the next line begins.
                animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations()));
                animations.Add(ActionPlans.Delay(750));
                animations.Add(new FuncIntervalAction(() => _bordersContainer.PostStateMachineEvent("hide_all")));
            }
            
            // After the last line, the darkening is lifted and the line graphics are hidden again.
            animations.Add(new FuncIntervalAction(() => 
                _darkReels.PostStateMachineEvent("dark_hide")));
            animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));

            return new SequenceInterval(animations);
        }

        /// <summary>
        /// Shows the bonus info panel under darkened reels, then for each scatter line animates its
        /// icons with borders and posts an info panel message chosen by isRetrigger.
        /// </summary>
        public AbstractIntervalAction BuildScatterLineAnimation(List<Line> winLines, List<List<int>> viewReels,
            bool isRetrigger, ISpinConfig config, IReelSoundModel sounds)
        {
            var animations = new List<AbstractIntervalAction> {ClassicActionPlans.InfoPanel.Bonus(_eventAggregator)};
            var reelConfig = engine.ReelConfig;
            // Cast throws if any win line isn't a ClassicLine; only lines flagged IsScater are
            // animated.
            var scatterLines = winLines.Cast<ClassicLine>().ToList().Where(wl => wl.IsScater);
            // Declared outside the loop, so each delay uses the longest icon duration seen across
            // all scatter lines so far, not only the current one.
            var maxIconDuration = 0;

            animations.Add(new FuncIntervalAction(() => 
                _darkReels.PostStateMachineEvent("dark_show")));

            foreach (var scatterLine in scatterLines)
            {
                var animationsOnIcon = new List<AbstractIntervalAction>();

                foreach (var icon in scatterLine.IconsIndexes)
                {
                    var reelNumber = icon % reelConfig.ReelCount;
                    var positionInReel = icon / reelConfig.ReelCount;
                    var iconIndex = viewReels[reelNumber][positionInReel];

                    if (iconIndex == _gapIndex)
                    {
                        maxIconDuration = Math.Max(maxIconDuration, 1500);
                        continue;
                    }

                    var animationName = GetAnimationName(iconIndex, reelNumber, positionInReel, scatterLine);
                    var iconScene = engine.IconModel.Icon(reelNumber, iconIndex, true);
                    maxIconDuration = Math.Max(maxIconDuration, iconScene.Actions[animationName].DurationInMilliseconds);

                    animationsOnIcon.Add(new FuncIntervalAction(() =>
                        _bordersContainer.PostStateMachineEvent("show_border_" + icon)));
                    animationsOnIcon.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, positionInReel,
                        animationName));
                }

                // Unlike the separate-lines builder, border events and icon animations start
                // together in one ParallelInterval.
                animations.Add(new ParallelInterval(animationsOnIcon));

                animations.Add(new FuncIntervalAction(() =>
                {
                    _eventAggregator.ShowInfoPanel.OnNext(
                        new InfoPanelMessage(isRetrigger ? "FREE GAMES RETRIGGERED!" : "BONUS!"));
                }));
                animations.Add(ActionPlans.Delay(maxIconDuration));

                animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations()));
                animations.Add(ActionPlans.Delay(750));
                animations.Add(new FuncIntervalAction(() => _bordersContainer.PostStateMachineEvent("hide_all")));
            }
            
            animations.Add(new FuncIntervalAction(() => 
                _darkReels.PostStateMachineEvent("dark_hide")));

            // On a retrigger the free-spin win animation follows, with lastSpin false, so it only
            // flashes the lines for 1.5 seconds and hides them.
            if (isRetrigger)
            {
                animations.Add(BuildFreeSpinsLineAnimation(winLines, viewReels, config, sounds, false));
            }

            // A 50 ms lead-in precedes everything, and the win sound plays around the whole plan
            // only when this isn't a retrigger.
            return
                new SequenceInterval(
                    new EmptyIntervalAction {DurationInMilliseconds = 50},
                    isRetrigger ? new EmptyIntervalAction() : ActionPlans.Sounds.Play(sounds.GetWinSound()),
                    new SequenceInterval(animations),
                    isRetrigger ? new EmptyIntervalAction() : ActionPlans.Sounds.Stop(sounds.GetWinSound()));
        }

        /// <summary>
        /// With no wins, returns CreateNoWinAction; otherwise flashes all lines for 1.5 seconds,
        /// and on the last spin adds a per-line icon cycle that repeats.
        /// </summary>
        public override AbstractIntervalAction BuildFreeSpinsLineAnimation(List<Line> winLines,
            List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds, bool lastSpin)
        {
            if (winLines.Count < 1)
            {
                return CreateNoWinAction(config);
            }

            var animations = new List<AbstractIntervalAction> {ClassicActionPlans.InfoPanel.Win(_eventAggregator)};
            var reelConfig = engine.ReelConfig;

            foreach (var winLine in winLines)
            {
                animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, winLine.LineIndex));
            }

            animations = new List<AbstractIntervalAction>
            {
                new ParallelInterval(animations),
                ActionPlans.Delay(1500)
            };

            if (lastSpin)
            {
                animations.Add(new FuncIntervalAction(() => 
                    _darkReels.PostStateMachineEvent("dark_show")));
                    
                foreach (var winLine in winLines)
                {
                    // Lines are hidden at the start of each line's cycle rather than once before
                    // the loop.
                    animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
                    animations.Add(GetInfoPanelAnimation(viewReels, winLine));

                    var iconsActions = new List<AbstractIntervalAction>();
                    var maxIconDuration = 0;

                    foreach (var icon in winLine.IconsIndexes)
                    {
                        var reel = icon % reelConfig.ReelCount;
                        var positionInReel = icon / reelConfig.ReelCount;
                        var iconIndex = viewReels[reel][positionInReel];

                        if (iconIndex == _gapIndex)
                        {
                            maxIconDuration = Math.Max(maxIconDuration, 1500);
                            continue;
                        }

                        var animationName = GetAnimationName(iconIndex, reel, positionInReel, winLine);
                        var iconScene = engine.IconModel.Icon(reel, iconIndex, true);
                        maxIconDuration = Math.Max(maxIconDuration,
                            iconScene.Actions[animationName].DurationInMilliseconds);

                        // Here border events and icon starts share one ParallelInterval, as in the
                        // scatter builder.
                        iconsActions.Add(new FuncIntervalAction(() => 
                            _bordersContainer.PostStateMachineEvent("show_border_" + icon)));
                        iconsActions.Add(ActionPlans.Line.StartAnimationOnIcon(engine, reel, positionInReel, animationName));
                    }

                    animations.Add(new ParallelInterval(iconsActions));
                    animations.Add(ActionPlans.Delay(maxIconDuration));

                    animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations()));
                    animations.Add(ActionPlans.Delay(750));
                    animations.Add(new FuncIntervalAction(() => _bordersContainer.PostStateMachineEvent("hide_all")));
                }
                
                animations.Add(new FuncIntervalAction(() => 
                    _darkReels.PostStateMachineEvent("dark_hide")));
            }
            else
            {
                animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
            }

            AbstractIntervalAction action = new SequenceInterval(animations);

            // On the last spin the whole plan, including the initial line flash, is wrapped in a
            // RepeatInterval; only the 50 ms lead-in outside it runs once.
            if (lastSpin)
            {
                action = new RepeatInterval(action);
            }

            return
                new SequenceInterval(
                    new EmptyIntervalAction {DurationInMilliseconds = 50}, action);
        }
        
        /// <summary>
        /// Keeps the base name except for icon indices 11 and 23, which get anim on lines of fewer
        /// than three icons and bonus otherwise; e.g. a two-icon line holding icon 23 plays anim.
        /// </summary>
        protected override string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, Line winLine)
        {
            var animationName = base.GetAnimationName(iconIndex, reelNumber, lineNumber, winLine);

            if (iconIndex == 11 || iconIndex == 23)
            {
                animationName = winLine.IconsIndexes.Count < 3 ? "anim" : "bonus";
            }

            return animationName;
        }
    }
}
