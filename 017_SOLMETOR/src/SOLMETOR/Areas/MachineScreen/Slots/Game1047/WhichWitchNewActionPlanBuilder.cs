/*
 * Builds the win-line presentation for a slot game in which every winning line is played in turn
 * as one timed sequence of actions. Lines are ordered by win amount, shown together once, then
 * revisited one by one with their own icon animations, sounds and info panel update. Scatter icons
 * on the reels are temporarily redrawn during a line's turn. Each change is paired with an action
 * that restores the drawable value read when the plan was built. Nothing runs here; the returned
 * interval is executed later by whoever plays the plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Reels;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Slots.Components.Infra;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    /// <summary>
    /// Every constructor argument passes straight to the base builder. Only the separate-lines
    /// animation is changed, and it relies on the base's engine, scene objects and scatter list.
    /// </summary>
    class WhichWitchNewActionPlanBuilder : ClassicActionPlanBuilder
    {
        public WhichWitchNewActionPlanBuilder(ReelEngine engine,
                                            SceneObject linesSceneObject,
                                            MachinesEventAggregator eventAggregator,
                                            int gapIndex,
                                            string animationName,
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
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator,
                   featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager,
                   anticipationModel)
        {
        }

        /// <summary>
        /// The plan has three stages: all lines and the win panel at once, then a 1500 ms pause,
        /// then one block per line. Each block hides the lines, shows the current line, plays its
        /// icons, waits for the longest icon animation, and then undoes any drawable changes. An
        /// empty list yields an empty action, so callers always receive something runnable.
        /// </summary>
        public override AbstractIntervalAction BuildSeparateLinesAnimation(List<Line> winLines, List<List<int>> viewReels, IReelSoundModel sounds, bool playWinLineSounds = true)
        {
            if (winLines.Count < 1)
                return new EmptyIntervalAction();

            // The list is copied so that sorting does not reorder the caller's list. The comparer
            // puts y before x, giving descending order: wins of 50, 200 and 80 play as 200, 80,
            // 50.
            var lines = winLines.ToList();
            lines.Sort((x, y) => y.WinAmount.CompareTo(x.WinAmount));

            var initAnimations = new List<AbstractIntervalAction> { ClassicActionPlans.InfoPanel.Win(_eventAggregator) };
            foreach (var line in lines)
                initAnimations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));

            // The opening animations are folded into one parallel step followed by a fixed delay.
            // That list then becomes the head of the sequence the per-line blocks are appended to.
            initAnimations = new List<AbstractIntervalAction> { new ParallelInterval(initAnimations), ActionPlans.Delay(1500) };
                
            var reelConfig = engine.ReelConfig;
            var winSound = sounds.GetWinSound();

            foreach (var line in lines)
            {
                // Hiding everything first clears the previous line or the opening all-lines
                // display before this line is shown. Line index 0 gets no line drawn of its own.
                initAnimations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));

                if (line.LineIndex != 0)
                    initAnimations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
                initAnimations.Add(CreateInfoPanelAnimation(viewReels, line, lines));

                // While a line sound plays, the win sound is lowered to 0.6 volume. It is set back
                // to 1 after the icon delay, but only when a line sound was actually started.
                var lineSound = playWinLineSounds ? GetLineSound(line, viewReels) : null;
                if (lineSound != null)
                {
                    initAnimations.Add(ActionPlans.Sounds.Play(lineSound));

                    if (winSound != null)
                        initAnimations.Add(new FuncIntervalAction(() => winSound.SoundModel.Volume = .6f));
                }

                var iconAnimations = new List<AbstractIntervalAction>();
                var iconAnimationDuration = 0;

                // Flat icon indexes are laid out row by row. The reel is index % ReelCount and the
                // row is index / ReelCount, so with 5 reels index 7 is reel 2, row 1. A line whose
                // icons are all scatters is treated differently from a mixed line.
                var isAllScatter = line.IconsIndexes.All(icon => ScatterIcons.Contains(viewReels[icon % reelConfig.ReelCount][icon / reelConfig.ReelCount]));
                var hideAnimation = new List<AbstractIntervalAction>();
                foreach (var index in line.IconsIndexes)
                {
                    var reel = index % reelConfig.ReelCount;
                    var icon = index / reelConfig.ReelCount;
                    var iconIndex = viewReels[reel][icon];

                    // A gap position plays no animation but still makes the line wait at least
                    // 1500 ms.
                    if (iconIndex == _gapIndex)
                    {
                        iconAnimationDuration = Math.Max(iconAnimationDuration, 1500);
                        continue;
                    }
                    // In a mixed line, a scatter's drawable is set to its own view value for this
                    // turn. The value read now is restored after the turn, once StopAllAnimations
                    // and the 750 ms pause have run.
                    if (ScatterIcons.Contains(iconIndex) && !isAllScatter)
                    {
                        var entity = engine.GetStopedEntity(reel, icon);
                        var drawableIndex = engine.EntitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
                        var oldValue = entity.Get<int>(drawableIndex); 
                        iconAnimations.Add(new FuncIntervalAction(() => entity.Set(drawableIndex,iconIndex)));
                        hideAnimation.Add(new FuncIntervalAction(() => entity.Set(drawableIndex, oldValue)));

                    }
                    else if (isAllScatter)
                    {
                        var entity = engine.GetStopedEntity(reel, icon);
                        var drawableIndex = engine.EntitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
                        var oldValue = entity.Get<int>(drawableIndex);
                        iconAnimations.Add(new FuncIntervalAction(() => entity.Set(drawableIndex, 10)));
                        hideAnimation.Add(new FuncIntervalAction(() => entity.Set(drawableIndex, oldValue)));
                    }

                    var animationName = GetAnimationName(iconIndex, reel, icon, line);
                    var scene = this.engine.IconModel.Icon(reel, iconIndex, true);
                    // The wait for this line is the longest animation among its icons. For
                    // example, icons lasting 900, 1200 and 600 ms give a 1200 ms delay, which
                    // never drops below 1500 if a gap was present.
                    iconAnimationDuration = Math.Max(iconAnimationDuration, scene.Actions[animationName].DurationInMilliseconds);
                    iconAnimations.Add(ActionPlans.Line.StartAnimationOnIcon(this.engine, reel, icon, animationName));
                }

                initAnimations.Add(new ParallelInterval(iconAnimations));
                initAnimations.Add(ActionPlans.Delay(iconAnimationDuration));

                if (lineSound != null)
                {
                    initAnimations.Add(ActionPlans.Sounds.Stop(lineSound));
                    if (winSound != null)
                        initAnimations.Add(new FuncIntervalAction(() =>
                            {
                                winSound.SoundModel.Volume = 1f;
                            }));
                }
                initAnimations.Add(new FuncIntervalAction(() => this.engine.StopAllAnimations()));
                initAnimations.Add(ActionPlans.Delay(750));
                // The restore step is only added when some drawable was changed, so plain lines do
                // not get an empty parallel step.
                if(!hideAnimation.IsNullOrEmpty())
                    initAnimations.Add(new ParallelInterval(hideAnimation));
            }

            // After the last line, all lines are hidden so the reels are left clear.
            initAnimations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));

            return new SequenceInterval(initAnimations);
        }

    }
}
