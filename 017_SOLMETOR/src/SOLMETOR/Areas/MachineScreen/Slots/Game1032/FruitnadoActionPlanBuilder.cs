/*
 * Builds the timed action plans that present a spin's outcome: a no-win message with a pause, the
 * win-line presentation for regular and free spins, and the anticipated free-spin stop, which it
 * hands to the anticipation model. Both line-animation entry points go through
 * BuildCustomLinesAnimation, which calls GetInfoPanelAnimation once per win line. That method also
 * works with the engine, lines scene object, event aggregator and gap index held by the base
 * class. The plans are only assembled here; each FuncIntervalAction lambda runs later, when the
 * returned sequence executes, so it reads reel effects and engine state at that moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.Machine.Reels;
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
using BRITEVEX.Machines.Slots.Components.Actions;
using BRITEVEX.Machines.Slots.Components.Infra;

using SOLMETOR.Areas.MachineScreen.Slots.Game1032;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
    internal class FruitnadoActionPlanBuilder : ClassicActionPlanBuilder
    {
        /// <summary>
        /// Shown upper-cased in the info panel when a spin has no win.
        /// </summary>
        public const string NoWinInfo = "All pays shown with a minimum wager per symbol! Game Over!";

        /// <summary>
        /// Maps the highest icon id on an all-scatter line to the label in its info message; only
        /// ids 1 to 5 are keys, so any other id makes the lookup throw.
        /// </summary>
        private Dictionary<int, string> InfoMessages = new Dictionary<int, string>
                                                           {
                                                               { 1, "DIAMONDS" },
                                                               { 2, "FRUITS" },
                                                               { 3, "PLUMS" },
                                                               { 4, "LEMONS" },
                                                               { 5, "CHERRIES" },
                                                           };

        public FruitnadoActionPlanBuilder(
            ReelsEngine.ReelEngine engine,
            SceneObject linesSceneObject,
            MachinesEventAggregator eventAggregator,
            int gapIndex,
            string animationName,
            ReelsEngine.IReelAnimationActivator anticipatorActivator,
            ReelsEngine.IReelAnimationActivator wildActivator,
            ReelsEngine.IReelAnimationActivator featureActivator,
            SlotStateProvider slotState,
            List<int> wildIcons,
            List<int> scatterIcons,
            SlotInfoMessage slotInfoMessage,
            IWildEnumerator wildEnumerator,
            BetManager betManager,
            ClassicAnticipationModel anticipationModel)
            : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel)
        {
        }

        protected override AbstractIntervalAction CreateNoWinAction(ISpinConfig config)
        {
            // The text change and the no-win delay run side by side, so the action lasts as long
            // as config.NoWinDelay.
            return new ParallelInterval(
                ClassicActionPlans.InfoPanel.SetText(_eventAggregator, NoWinInfo.ToUpperInvariant()),
                new DelayAction(config.NoWinDelay));
        }

        protected override AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, Line winLine)
        {
            // A line gets a message only when the game has scatter icons and every cell of the
            // line shows one of them; otherwise an empty action fills the slot in the sequence.
            if (ScatterIcons.Count > 0 && winLine.IconsIndexes.All(iconId => ScatterIcons.Contains(GetIconIndex(viewReels, iconId))))
            {
                // Takes the largest icon id on the line, e.g. ids 3, 5, 3 give 5 and so the
                // CHERRIES label.
                var maxIcon = winLine.IconsIndexes.Max(iconId => GetIconIndex(viewReels, iconId));
                string message = "{1} " + InfoMessages[maxIcon] +" PAY {0}";
                return ClassicActionPlans.InfoPanel.WildLine(_eventAggregator, winLine.WinAmount, message, winLine.IconsIndexes.Count);
            }
            else
            {
                return new EmptyIntervalAction();
            }
        }

        public virtual AbstractIntervalAction BuildStopAnticipatedFreeSpinPlan(
            List<List<int>> viewReels,
            IAnticipationConfig config,
            ISpinConfig spinConfig,
            IReelSoundModel sounds,
            FruitnadoFreeSpinAnticipationConfig fruitnadoFreeSpinAnticipationConfig)
        {
            var perTickPlans = new List<AbstractIntervalAction>();

            // If the base model is null or of another type, the cast gives null and the plan only
            // fades out the start-spin sound.
            var anticipationModel = _anticipationModel as FruitnadoAnticipationModel;
            if (anticipationModel != null)
            {
                perTickPlans.Add(anticipationModel.BuildAnticipatedFreeSpinStopPlan(viewReels, spinConfig, sounds, fruitnadoFreeSpinAnticipationConfig));
            }

            perTickPlans.Add(ActionPlans.Sounds.FadeStop(sounds.GetStartSpinSound()));

            return new SequenceInterval(perTickPlans);
        }

        public override AbstractIntervalAction BuildRegularLineAnimation(List<Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
        {
            SoundPlayerSceneObject winSound = sounds.GetWinSound();
            AbstractIntervalAction animation = BuildCustomLinesAnimation(winLines, viewReels, sounds, false);
            // Waits 500 ms, starts the win sound, runs the line animation inside RepeatInterval,
            // then stops the sound.
            return new SequenceInterval(new EmptyIntervalAction { DurationInMilliseconds = 500 },
                                        ActionPlans.Sounds.Play(winSound),
                                        new RepeatInterval(animation),
                                        ActionPlans.Sounds.Stop(winSound)
            );
        }

        public AbstractIntervalAction BuildFreeSpinsLineAnimation(
            List<Line> winLines,
            List<List<int>> viewReels,
            ISpinConfig config,
            IReelSoundModel sounds,
            bool lastSpin,
            List<SceneObject> reelsEffects)
        {
            SoundPlayerSceneObject winSound = sounds.GetWinSound();

            // On the last free spin the sound becomes null, so Play and Stop receive no sound;
            // lastSpin also stops BuildCustomLinesAnimation from posting reel-effect events.
            if (lastSpin)
            {
                winSound = null;
            }

            return new SequenceInterval(
                new EmptyIntervalAction { DurationInMilliseconds = 50 },
                ActionPlans.Sounds.Play(winSound),
                BuildCustomLinesAnimation(winLines, viewReels, sounds, lastSpin, reelsEffects),
                ActionPlans.Sounds.Stop(winSound)
            );
        }

        public override AbstractIntervalAction GetInfoPlanForScatterLineAnimation()
        {
            return ClassicActionPlans.InfoPanel.FreeSpinsAwarded(_eventAggregator);
        }

		public AbstractIntervalAction BuildCustomLinesAnimation(
		    List<Line> winLines, 
		    List<List<int>> viewReels, 
		    IReelSoundModel sounds, 
		    bool lastSpin, 
		    List<SceneObject> reelsEffects = null)
		{
			// With no win lines the result is an empty action, which callers can still place in a
			// sequence.
			if (winLines.Count < 1)
			{
				return new EmptyIntervalAction();
			}
			
			// Sorting a copy by WinAmount, largest first, leaves the caller's list order as it
			// was; the Line objects themselves are shared.
			var orderedLines = winLines.ToList();
			orderedLines.Sort((x, y) => y.WinAmount.CompareTo(x.WinAmount));
		    // These first actions run in parallel: the win text and every win line drawn at once.
		    var Plans = new List<AbstractIntervalAction> { ClassicActionPlans.InfoPanel.Win(_eventAggregator) };
		    foreach (Line line in orderedLines)
		    {
		        Plans.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
		    }
		    
		    if (!lastSpin && reelsEffects != null)
		    {
		    	// Reel effects get "animation_frame" at the same moment the lines appear; skipped
		    	// on the last spin or when no effects are given.
		    	Plans.Add(new FuncIntervalAction(() =>
		    	    {
			    		foreach (var reelsEffect in reelsEffects)
			    		{
			    			reelsEffect.PostStateMachineEvent("animation_frame");
			    		}
		    	    }));
		    }
		    
		    // Wraps the show-all group into one parallel step followed by a 1500 ms pause;
		    // everything appended later runs after it, in order.
		    Plans = new List<AbstractIntervalAction> { new ParallelInterval(Plans), ActionPlans.Delay(1500) };
		    
		    if (!lastSpin && reelsEffects != null)
		    {
		    	Plans.Add(new FuncIntervalAction(() =>
		    	    {
			    		foreach (var reelsEffect in reelsEffects)
			    		{
			    			reelsEffect.PostStateMachineEvent("lighted_frame");
			    			// Ends the "lighted_frame" enter action at once; if no state has that
			    			// id, ?. skips the whole call.
			    			reelsEffect.StateMachine.FindStateById("lighted_frame")?.EnterAction.End();
			    		}
		    	    }));
		    }
		    
		    // Column count used to decode a flat cell index as column = index % ReelCount and row
		    // = index / ReelCount, e.g. with 5 reels index 12 is column 2, row 2.
		    var reelConfig = engine.ReelConfig;
	
		    foreach (Line line in orderedLines)
		    {
		        // Each line is then presented alone: all lines hidden, then its own info message.
		        Plans.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
		        Plans.Add(GetInfoPanelAnimation(viewReels, line));

		        var runningPlans = new List<AbstractIntervalAction>();
		        var maxDuration = 0;

		        // Sorts this line's cells in place, so the Line object passed in keeps the new
		        // order. Higher icon ids come first, e.g. ids 4 and 2 compare as -1, so 4 goes
		        // first.
		        line.IconsIndexes.Sort((a, b) =>
		        {
		            int ai = a % reelConfig.ReelCount, aj = a / reelConfig.ReelCount;
		            int bi = b % reelConfig.ReelCount, bj = b / reelConfig.ReelCount;

		            // For two cells in rows 1 and 2 of one column, when rows 1 to 3 of that column
		            // hold only id 0 (e.g. column [7,0,0,0]), the first cell sorts after the
		            // second.
		            if ((aj == 1 && bj == 2 || aj == 2 && bj == 1) && ai == bi)
		            {
		                if(!viewReels[ai].Skip(1).Take(3).Except(new[]{0,0,0}).Any())
		                {
		                    return 1;
		                }
		            }
		            
		            int aIconIndex = GetIconIndex(a, reelConfig, viewReels);
		            int bIconIndex = GetIconIndex(b, reelConfig, viewReels);
		            
		            if (aIconIndex == bIconIndex)
		            {
		                return -1;
		            }

		            return -1 * aIconIndex.CompareTo(bIconIndex);
		        });

		        foreach (int icon in line.IconsIndexes)
		        {
		            int i = icon % reelConfig.ReelCount, j = icon / reelConfig.ReelCount;
		            var iconId = viewReels[i][j];

		            // Gap cells get no animation and add no delay.
		            if (iconId != _gapIndex)
		            {
		                string iconAnimationName = GetAnimationName(iconId, i, j, line);
		                SceneObject icon1 = engine.IconModel.Icon(i, iconId, true);
		                // Keeps a running maximum of animation lengths plus 10 ms, e.g. durations
		                // 300 then 200 give 310 then 320; each cell's delay takes the value at
		                // that point, so the group lasts at least as long as the longest animation
		                // so far.
		                maxDuration = Math.Max(maxDuration, icon1.Actions[iconAnimationName].DurationInMilliseconds) + 10;
		                runningPlans.Add(ActionPlans.Line.StartAnimationOnIcon(engine, i, j, iconAnimationName));
		                runningPlans.Add(ActionPlans.Delay(maxDuration));
		            }
		        }

		        for (var i = 0; i < 1; i++)
		        {
		            Plans.Add(new ParallelInterval(runningPlans));
		        }

		        // Stops every icon animation before the next line starts, so one line's animations
		        // do not run into the next.
		        Plans.Add(new FuncIntervalAction(() => { engine.StopAllAnimations(); }));
		    }
		    
		    // Hides the last presented line before the sequence ends.
		    Plans.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
		    return new SequenceInterval(Plans);
		}

        /// <summary>
        /// Reads the icon id at a flat cell index, decoded as column = icon % ReelCount, row = icon
        /// / ReelCount.
        /// </summary>
        private int GetIconIndex(int icon, IReelsConfig reelConfig, List<List<int>> viewReels)
        {
            int i = icon % reelConfig.ReelCount, j = icon / reelConfig.ReelCount;
            return viewReels[i][j];
        }
    }
}
