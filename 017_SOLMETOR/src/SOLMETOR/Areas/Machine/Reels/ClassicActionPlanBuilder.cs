/*
 * Builds the timed action plans that drive a reel slot machine: starting and stopping spins,
 * anticipated stops, and win presentations for regular, auto-spin, free-spin, bonus and scatter
 * results. Most methods compose SequenceInterval, ParallelInterval, delays and FuncIntervalAction
 * callbacks and hand the plan back to the caller, so the callback bodies run only when the plan
 * reaches them, not when the method is called. The win presentations share one pattern: show
 * payline overlays, start an animation on each cell of a win line, wait for the longest animation,
 * stop all engine animations and hide the lines. Cells are found from flat icon indexes as index %
 * ReelCount for the reel and index / ReelCount for the row into viewReels[reel][row]. Info-panel
 * messages go out through the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using SOLMETOR.Core;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero.Scene.V2;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.Lines;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Machines.Slots.Components.Actions;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.InfoPanel;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.Machine.Reels
{
	public class ClassicActionPlanBuilder : BaseActionPlanBuilder
	{
		/// <summary>
		/// Scene object that holds the payline overlays; Lines.Show(index) and Lines.HideAll act on
		/// it.
		/// </summary>
		protected readonly SceneObject _linesSceneObject;
		protected readonly MachinesEventAggregator _eventAggregator;
		/// <summary>
		/// View-reel value that marks an empty cell: win presentations do not animate it, but each
		/// one found still raises the wait to at least 1500 ms.
		/// </summary>
		protected readonly int _gapIndex;

		/// <summary>
		/// Read only when a start plan runs, to decide whether the info panel is hidden.
		/// </summary>
		protected readonly SlotStateProvider _slotState;
		protected readonly SlotInfoMessage _slotInfoMessage;
		/// <summary>
		/// Read when a no-win plan is built, for the current lines and bet shown in the no-win
		/// message.
		/// </summary>
		protected readonly BetManager _betManager;
		/// <summary>
		/// Optional; when null, anticipated stops use the shared AnticipationSpinStop plan instead.
		/// </summary>
		protected readonly ClassicAnticipationModel _anticipationModel;

		/// <summary>
		/// Forwards the engine, animation name, activators and wild and scatter icon lists to the
		/// base builder, which exposes engine, animationName, anticipatorActivator and ScatterIcons
		/// to the methods below.
		/// </summary>
		public ClassicActionPlanBuilder(
			ReelEngine engine,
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
			: base(engine, null, null, animationName, anticipatorActivator, wildActivator, featureActivator, wildIcons, scatterIcons, wildEnumerator)
		{
			_linesSceneObject = linesSceneObject;
			_eventAggregator = eventAggregator;
			_gapIndex = gapIndex;
			_slotState = slotState;
			_slotInfoMessage = slotInfoMessage;
			_betManager = betManager;
			_anticipationModel = anticipationModel;
		}

		#region BaseActionPlanBuilder
		/// <summary>
		/// Prepends a callback to the base spin plan. IsFreespins is checked when the callback
		/// runs, so the info panel is hidden at the moment the spin starts, and it stays visible
		/// during free spins.
		/// </summary>
		public override AbstractIntervalAction BuildStartSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
		{
			return new SequenceInterval(new FuncIntervalAction(() =>
								{
									if (!_slotState.IsFreespins)
									{
										ClassicActionPlans.InfoPanel.Hide(_eventAggregator).End();
									}
								}, true),
				BuildBaseSpinPlan(config, sounds, anticipatorConfig)
			);
		}

		/// <summary>
		/// Order matters: stop the previous win animations and hide lines first, then silence the
		/// win sound, then start the looping spin sound, and only then accelerate the reels. The
		/// final step completes only after every reel has reported acceleration.
		/// </summary>
		protected virtual AbstractIntervalAction BuildBaseSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
		{
			return new SequenceInterval(
				new FuncIntervalAction(() => engine.StopAllAnimations(), true),
				ClassicActionPlans.Lines.HideAll(_linesSceneObject),
				new FuncIntervalAction(() => ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(sounds.GetWinSound()).End(), true),
				ReelsEngine.BaseGame.ActionPlans.Sounds.PlayLooping(sounds.GetStartSpinSound()),
				SpinStart(engine, config.SpinStartDelay, new Vector2D(0, (float)config.SpinSpeed), config.AccelerationDuration)
				);
		}

		/// <summary>
		/// Same as the base plan but without the info-panel hide, so free spins keep whatever the
		/// panel shows.
		/// </summary>
		public virtual AbstractIntervalAction BuildFreeSpinPlan(ISpinConfig config, IReelSoundModel sounds, IAnticipationConfig anticipatorConfig)
		{
			return new SequenceInterval(
				BuildBaseSpinPlan(config, sounds, anticipatorConfig)
				);
		}

		/// <summary>
		/// Runs the hide immediately instead of returning a plan for later.
		/// </summary>
		public void HideAllLines()
		{
			ClassicActionPlans.Lines.HideAll(_linesSceneObject).End();
		}

		/// <summary>
		/// Delegates to RegularSpinStop, which stops reels one by one SpinStopDelay apart using
		/// viewReels as their target symbols.
		/// </summary>
		public override AbstractIntervalAction BuildStopRegularSpinPlan(List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
		{
			return RegularSpinStop(engine, config.SpinStopDelay, viewReels, sounds);
		}

		/// <summary>
		/// Three cases: a single line with WinAmount of zero or less gives only a 1500 ms pause
		/// with no sound or panel; an empty list gives the no-win plan; anything else shows every
		/// line overlay together with the win panel.
		/// </summary>
		public override AbstractIntervalAction BuildAutoSpinsLineAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
		{
			if (winLines.Count == 1 && winLines[0].WinAmount <= 0)
			{
				return ReelsEngine.BaseGame.ActionPlans.Delay(1500);
			}

			if (winLines.Count < 1)
			{
				return CreateNoWinAction(config);
			}

			var animations = new List<AbstractIntervalAction> { ClassicActionPlans.InfoPanel.Win(_eventAggregator) };

			foreach (var winLine in winLines)
			{
				animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, winLine.LineIndex));
			}

			// A single line gets its own info-panel message; several lines get one combined total,
			// e.g. wins of 20 and 30 show 50.
			if (winLines.Count == 1)
			{
				var line = winLines.First();
				animations.Add(GetInfoPanelAnimation(viewReels, line));
			}
			else
			{
				var comboWin = winLines.Sum(wl => wl.WinAmount);
				if (comboWin > 0)
				{
					animations.Add(ClassicActionPlans.InfoPanel.SpinWin(_eventAggregator, comboWin));
				}
			}

			// Wraps the overlays and panel messages in one parallel group, holds them 1500 ms,
			// stops animations, then pauses 750 ms.
			animations = new List<AbstractIntervalAction> { new ParallelInterval(animations), ReelsEngine.BaseGame.ActionPlans.Delay(1500), new FuncIntervalAction(() => engine.StopAllAnimations(), true), ReelsEngine.BaseGame.ActionPlans.Delay(750) };

			// A 50 ms lead-in, then the win sound plays for the whole presentation; lines are
			// hidden before the sound is stopped.
			return new SequenceInterval(
				new EmptyIntervalAction { DurationInMilliseconds = 50 },
				ReelsEngine.BaseGame.ActionPlans.Sounds.Play(sounds.GetWinSound()),
				new SequenceInterval(new SequenceInterval(animations),
									 ClassicActionPlans.Lines.HideAll(_linesSceneObject)),
				ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(sounds.GetWinSound()));
		}

		/// <summary>
		/// Scans every visible cell, with j as the reel and i as the row, and animates each whose
		/// value appears in bonusIcons. All matches animate together, followed by a fixed 3000 ms
		/// hold and a stop; an empty match list still waits 3000 ms.
		/// </summary>
		public virtual AbstractIntervalAction BuildRetriggerIconsAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds, List<int> bonusIcons)
		{
			var animationsDelay = new List<AbstractIntervalAction>();
			var animations = new List<AbstractIntervalAction>();

			for (int j = 0; j < viewReels.Count; j++)
			{
				for (int i = 0; i < viewReels[j].Count; i++)
				{
					int viewIndex = viewReels[j][i];
					if (bonusIcons.IndexOf(viewIndex) != -1)
					{
						// No win line is passed here, so overrides of GetAnimationName see null
						// for it.
						var animationName = this.GetAnimationName(viewIndex, j, i, null);
						animations.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, j, i, animationName));
					}
				}
			}

			animationsDelay.Add(new ParallelInterval(animations));
			animationsDelay.Add(ReelsEngine.BaseGame.ActionPlans.Delay(3000));
			animationsDelay.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));

			return new SequenceInterval(animationsDelay);
		}

		/// <summary>
		/// Two phases: first all paying lines (WinAmount above 0) animate together with their
		/// total, then each bonus line is presented on its own with a "BONUS!" message. The panel
		/// unlock and disable callbacks run when the plan starts, not when it is built.
		/// </summary>
		public override AbstractIntervalAction BuildBonusLineAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
		{
			var animations = new List<AbstractIntervalAction>
			{
				ClassicActionPlans.InfoPanel.Bonus(_eventAggregator),
				new FuncIntervalAction(() => _eventAggregator.ForceUnlockBottomPanel.OnNext(Unit.Nothing), true),
				new FuncIntervalAction(() => _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing), true)
			};

			var reelConfig = engine.ReelConfig;

			// Every line must be a ClassicLine; Cast throws when ToList enumerates an element of
			// another type.
			var winLinesList = winLines.Cast<ClassicLine>().ToList();
			var payingLines = winLinesList.Where(wl => wl.WinAmount > 0).ToList();
			int maxDelay = 0;

			foreach (var line in payingLines)
			{
				var icons = new List<AbstractIntervalAction>();

				foreach (var iconIndex in line.IconsIndexes)
				{
					// Example with 5 reels: icon index 7 is reel 2, row 1.
					int reelNumber = iconIndex % reelConfig.ReelCount;
					int lineNumber = iconIndex / reelConfig.ReelCount;
					int viewIndex = viewReels[reelNumber][lineNumber];
					if (viewIndex == _gapIndex)
					{
						maxDelay = System.Math.Max(maxDelay, 1500);
						continue;
					}
					var animationName = this.GetAnimationName(viewIndex, reelNumber, lineNumber, line);
					// Keeps the longest animation duration across all paying lines, so the single
					// delay below covers every one of them.
					maxDelay = System.Math.Max(maxDelay, engine.IconModel.Icon(reelNumber, viewIndex, true).Actions[animationName].DurationInMilliseconds);
					icons.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));

					if (line.LineIndex != 0)
					{
						animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
					}
				}

				animations.Add(new ParallelInterval(icons));
			}

			// Both the total and the wait are skipped when no line pays, so the presentation goes
			// straight to the stop and the 750 ms pause.
			if (payingLines.Count > 0)
			{
				var comboWin = payingLines.Sum(wl => wl.WinAmount);
				if (comboWin > 0)
				{
					animations.Add(ClassicActionPlans.InfoPanel.SpinWin(_eventAggregator, comboWin));
				}

				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(maxDelay));
			}

			animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
			animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
			animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(750));

			// Lazy query, evaluated when the loop below enumerates it.
			IEnumerable<ClassicLine> winLinesList3 = winLinesList.Where(wl => wl.IsBonus);

			// Reset once, not per line, so each later bonus line waits at least as long as the
			// longest one before it.
			maxDelay = 0;

			foreach (var line in winLinesList3)
			{
				var icons = new List<AbstractIntervalAction>();

				foreach (var iconIndex in line.IconsIndexes)
				{
					int reelNumber = iconIndex % reelConfig.ReelCount;
					int lineNumber = iconIndex / reelConfig.ReelCount;
					int viewIndex = viewReels[reelNumber][lineNumber];

					if (viewIndex == _gapIndex)
					{
						maxDelay = Math.Max(maxDelay, 1500);
						continue;
					}

					var animationName = this.GetAnimationName(viewIndex, reelNumber, lineNumber, line);
					maxDelay = Math.Max(maxDelay, engine.IconModel.Icon(reelNumber, viewIndex, true).Actions[animationName].DurationInMilliseconds);

					icons.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));
				}

				// Line index 0 gets no overlay; its icons still animate.
				if (line.LineIndex != 0)
				{
					animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
				}
				animations.Add(new ParallelInterval(icons));

				// Message is sent when the plan reaches this step, after the line's icons have
				// started.
				animations.Add(new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS!")), true));
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(maxDelay));

				animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
				animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(750));
			}

			return new SequenceInterval(new EmptyIntervalAction { DurationInMilliseconds = 50 },
								 ReelsEngine.BaseGame.ActionPlans.Sounds.Play(sounds.GetWinSound()),
								 new SequenceInterval(animations),
								 ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(sounds.GetWinSound()));
		}


		/// <returns> scater win infopanel animation plan </returns>
		public virtual AbstractIntervalAction GetInfoPlanForScatterLineAnimation()
		{
			return ClassicActionPlans.InfoPanel.Bonus(_eventAggregator);
		}

		/// <summary>
		/// Same two-phase shape as the bonus presentation, split by IsScater instead: non-scatter
		/// lines first, including ones with no win, then each scatter line alone with a "BONUS!"
		/// message. The first entry and the total message come from overridable hooks.
		/// </summary>
		public override AbstractIntervalAction BuildScatterLineAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IAnticipationConfig anticipatorConfig, IReelSoundModel sounds)
		{
			var animations = new List<AbstractIntervalAction>()
			{
				this.GetInfoPlanForScatterLineAnimation()
			};

			var engConfig = engine.ReelConfig;

			var winLineList = winLines.Cast<ClassicLine>().ToList();
			var nonScatterLines = winLineList.Where(wl => wl.IsScater == false).ToList();
			int maxDelay = 0;

			foreach (var line in nonScatterLines)
			{
				var icons = new List<AbstractIntervalAction>();

				foreach (var iconIndex in line.IconsIndexes)
				{
					int reelNumber = iconIndex % engConfig.ReelCount;
					int lineNumber = iconIndex / engConfig.ReelCount;
					int viewIndex = viewReels[reelNumber][lineNumber];

					if (viewIndex == _gapIndex)
					{
						maxDelay = Math.Max(maxDelay, 1500);
						continue;
					}

					var animationName = this.GetAnimationName(viewIndex, reelNumber, lineNumber, line);
					maxDelay = Math.Max(maxDelay, engine.IconModel.Icon(reelNumber, viewIndex, true).Actions[animationName].DurationInMilliseconds);
					icons.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));
					animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
				}

				animations.Add(new ParallelInterval(icons));
			}

			// The total can be zero when only non-paying lines are present; then no total is
			// shown, but the wait still runs.
			if (nonScatterLines.Count > 0)
			{
				var comboWin = nonScatterLines.Sum(wl => wl.WinAmount);
				if (comboWin > 0)
				{
					animations.Add(this.CreateScatterWinInfoAnimation(comboWin));
				}
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(maxDelay));
			}

			animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
			animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
			animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(750));

			var scatterLines = winLineList.Where(wl => wl.IsScater);

			maxDelay = 0;

			// Unlike the first phase, scatter lines show no overlay and are not followed by a
			// HideAll.
			foreach (var line in scatterLines)
			{
				var icons = new List<AbstractIntervalAction>();

				foreach (var iconIndex in line.IconsIndexes)
				{
					int reelNumber = iconIndex % engConfig.ReelCount;
					int lineNumber = iconIndex / engConfig.ReelCount;
					int viewIndex = viewReels[reelNumber][lineNumber];

					if (viewIndex == _gapIndex)
					{
						maxDelay = Math.Max(maxDelay, 1500);
						continue;
					}

					var animationName = this.GetAnimationName(viewIndex, reelNumber, lineNumber, line);
					maxDelay = Math.Max(maxDelay, engine.IconModel.Icon(reelNumber, viewIndex, true).Actions[animationName].DurationInMilliseconds);

					icons.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));
				}

				animations.Add(new ParallelInterval(icons));

				animations.Add(new FuncIntervalAction(() => _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS!")), true));
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(maxDelay));

				animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(750));
			}

			return new SequenceInterval(new EmptyIntervalAction { DurationInMilliseconds = 50 },
								 ReelsEngine.BaseGame.ActionPlans.Sounds.Play(sounds.GetWinSound()),
								 new SequenceInterval(animations),
								 ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(sounds.GetWinSound()));
		}

		/// <summary>
		/// Hook for the total shown in the scatter presentation; default is the ordinary spin-win
		/// message.
		/// </summary>
		protected virtual AbstractIntervalAction CreateScatterWinInfoAnimation(double sumWin)
		{
			return ClassicActionPlans.InfoPanel.SpinWin(_eventAggregator, sumWin);
		}

		/// <summary>
		/// Returns an empty action for no lines. Otherwise shows all lines with the win panel for
		/// 1500 ms, then walks the lines one at a time: hide all, show this line, panel message,
		/// optional line sound, icon animations, wait, stop, 750 ms pause. All lines are hidden at
		/// the end.
		/// </summary>
		public virtual AbstractIntervalAction BuildSeparateLinesAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines,
			List<List<int>> viewReels,
			IReelSoundModel sounds,
			bool playWinLineSounds = true)
		{
			var winSound = sounds.GetWinSound();

			if (winLines.Count < 1)
			{
				return new EmptyIntervalAction();
			}

			// Sorts a copy so the caller's list keeps its order; highest win first, e.g. 10, 40,
			// 25 play as 40, 25, 10.
			var winLinesSorted = winLines.ToList();
			winLinesSorted.Sort((x, y) => y.WinAmount.CompareTo(x.WinAmount));

			var animations = new List<AbstractIntervalAction> { ClassicActionPlans.InfoPanel.Win(_eventAggregator) };

			foreach (var winLine in winLinesSorted)
			{
				animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, winLine.LineIndex));

			}

			animations = new List<AbstractIntervalAction> { new ParallelInterval(animations), ReelsEngine.BaseGame.ActionPlans.Delay(1500) };
			var config = engine.ReelConfig;

			foreach (var line in winLinesSorted)
			{
				animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
				if (line.LineIndex != 0)
				{
					animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
				}

				animations.Add(this.CreateInfoPanelAnimation(viewReels, line, winLinesSorted));
				SoundPlayerSceneObject lineWinSound = null;
				// GetLineSound may also return null, so the volume changes below only happen when
				// a line sound exists.
				if (playWinLineSounds)
				{
					lineWinSound = GetLineSound(line, viewReels);
				}

				if (lineWinSound != null)
				{
					animations.Add(ReelsEngine.BaseGame.ActionPlans.Sounds.Play(lineWinSound));
					if (winSound != null)
					{
						// Lowers the background win sound to 0.6 while the line sound plays; it is
						// set back to 1 once that line's sound is stopped.
						animations.Add(new FuncIntervalAction(() => { winSound.SoundModel.Volume = 0.6f; }, true));
					}
				}

				var icons = new List<AbstractIntervalAction>();
				// Reset per line, so each line waits only for its own longest animation; a line
				// whose cells are all gaps waits 1500 ms.
				int maxDelay = 0;

				foreach (var iconIndex in line.IconsIndexes)
				{
					int reelNumber = iconIndex % config.ReelCount;
					int lineNumber = iconIndex / config.ReelCount;
					int viewIndex = viewReels[reelNumber][lineNumber];
					if (viewIndex == _gapIndex)
					{
						maxDelay = System.Math.Max(maxDelay, 1500);
						continue;
					}

					var animationName = this.GetAnimationName(viewIndex, reelNumber, lineNumber, line);
					var iconSceneObject = engine.IconModel.Icon(reelNumber, viewIndex, true);

					maxDelay = System.Math.Max(maxDelay, iconSceneObject.Actions[animationName].DurationInMilliseconds);
					icons.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));
				}

				animations.Add(new ParallelInterval(icons));
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(maxDelay));

				if (lineWinSound != null)
				{
					animations.Add(ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(lineWinSound));
					if (winSound != null)
					{
						animations.Add(new FuncIntervalAction(() => { winSound.SoundModel.Volume = 1f; }, true));
					}
				}
				animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
				animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(750));
			}

			animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));

			return new SequenceInterval(animations);
		}

		/// <summary>
		/// Hook that also receives the full sorted list; the default ignores it and uses the
		/// single-line message.
		/// </summary>
		protected virtual AbstractIntervalAction CreateInfoPanelAnimation(List<List<int>> viewReels, ReelsEngine.BaseGame.ReelNetAPI.Line winLine, List<ReelsEngine.BaseGame.ReelNetAPI.Line> lines)
		{
			return GetInfoPanelAnimation(viewReels, winLine);
		}

		/// <summary>
		/// Builds two plans from the same lines: one pass with per-line sounds, then a silent pass
		/// that a RepeatInterval runs again, all under the win sound after a 500 ms lead-in.
		/// </summary>
		public override AbstractIntervalAction BuildRegularLineAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds)
		{
			var winSound = sounds.GetWinSound();

			var separateAnimation = this.BuildSeparateLinesAnimation(winLines, viewReels, sounds);
			var combinedAnimation = this.BuildSeparateLinesAnimation(winLines, viewReels, sounds, false);

			return new SequenceInterval(
				   new EmptyIntervalAction { DurationInMilliseconds = 500 },
				   ReelsEngine.BaseGame.ActionPlans.Sounds.Play(winSound),
				   separateAnimation,
				   new RepeatInterval(combinedAnimation),
				   ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(winSound)
			);
		}

		/// <summary>
		/// Counts how often each icon value occurs on the line and returns the sound of the most
		/// frequent one. A tie keeps the value that reached the count first, because the check is
		/// strict: 4, 6, 4 picks 4, and 4, 6 also picks 4. With no icon indexes, -1 is looked up.
		/// </summary>
		protected virtual SoundPlayerSceneObject GetLineSound(ReelsEngine.BaseGame.ReelNetAPI.Line winLine, List<List<int>> viewReels)
		{
			int jokerCounter = 0;
			int jokerIndex = -1;
			var icons = new Dictionary<int, int>();

			foreach (var iconIndex in winLine.IconsIndexes)
			{
				int iconId = GetIconIndex(viewReels, iconIndex);
				int count = 0;
				icons.TryGetValue(iconId, out count);
				count++;
				icons[iconId] = count;

				if (count > jokerCounter)
				{
					jokerCounter = count;
					jokerIndex = iconId;
				}
			}

			return engine.IconModel.GetIconSound(jokerIndex);
		}

		/// <summary>
		/// Default gives every icon the base animation name; overrides can vary it by icon value,
		/// position or line, and must return a name present in the icon's Actions.
		/// </summary>
		protected virtual string GetAnimationName(int iconIndex, int reelNumber, int lineNumber, ReelsEngine.BaseGame.ReelNetAPI.Line winLine = null)
		{
			return animationName;
		}

		/// <summary>
		/// Checks in order: no positive win gives nothing; a bonus line gives BonusWin; a line
		/// whose every cell shows a scatter icon gives WildLine; a positive line index gives
		/// WinLine; anything else gives nothing. The line must be a ClassicLine for the bonus
		/// check.
		/// </summary>
		protected virtual AbstractIntervalAction GetInfoPanelAnimation(List<List<int>> viewReels, ReelsEngine.BaseGame.ReelNetAPI.Line winLine)
		{
			if (winLine.WinAmount <= 0)
			{
				return new EmptyIntervalAction();
			}

			if ((winLine as ClassicLine).IsBonus)
			{
				return ClassicActionPlans.InfoPanel.BonusWin(_eventAggregator, winLine.WinAmount);
			}
			else if (ScatterIcons.Count > 0
				&& winLine.IconsIndexes.All(iconId => ScatterIcons.Contains(this.GetIconIndex(viewReels, iconId))))
			{
				// Passes null when no message object exists or its text is empty.
				string txt = _slotInfoMessage != null && !string.IsNullOrEmpty(_slotInfoMessage.WildLineText) ? _slotInfoMessage.WildLineText : null;
				// For line index 0 the icon count is shown instead, e.g. 3 scatter icons show 3.
				return ClassicActionPlans.InfoPanel.WildLine(_eventAggregator, winLine.WinAmount, txt, winLine.LineIndex == 0 ? winLine.IconsIndexes.Count : winLine.LineIndex);
			}
			else if (winLine.LineIndex > 0)
			{
				return ClassicActionPlans.InfoPanel.WinLine(_eventAggregator, winLine.LineIndex, winLine.WinAmount);
			}

			return new EmptyIntervalAction();
		}

		protected int GetIconIndex(List<List<int>> viewReels, int iconId)
		{
			return GetIconIndex(engine, viewReels, iconId);
		}

		/// <summary>
		/// Static so code without a builder instance can decode a flat index. Example with 5 reels:
		/// iconId 12 is column 2, row 2. viewReels must hold at least ReelCount columns.
		/// </summary>
		public static int GetIconIndex(ReelEngine engine, List<List<int>> viewReels, int iconId)
		{
			var config = engine.ReelConfig;
			int columnNumber = iconId % config.ReelCount;
			int rowNumber = iconId / config.ReelCount;
			return viewReels[columnNumber][rowNumber];
		}

		/// <summary>
		/// This builder plays no win side overlay, so doPlayWinSideOverlay changes nothing here.
		/// </summary>
		public AbstractIntervalAction BuildFreeSpinsLineAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds, bool doPlayWinSideOverlay, bool lastSpin = false)
		{
			return BuildFreeSpinsLineAnimation(winLines, viewReels, config, sounds, lastSpin);
		}

		/// <summary>
		/// No lines gives the no-win plan. Otherwise all lines are shown with the win panel for
		/// 1500 ms. On an ordinary spin the lines are then hidden; on the last spin each line is
		/// presented in turn with its icons and panel message, and the whole plan, including the
		/// opening display, is wrapped in a RepeatInterval.
		/// </summary>
		public override AbstractIntervalAction BuildFreeSpinsLineAnimation(List<ReelsEngine.BaseGame.ReelNetAPI.Line> winLines, List<List<int>> viewReels, ISpinConfig config, IReelSoundModel sounds, bool lastSpin)
		{
			if (winLines.Count < 1)
			{
				return CreateNoWinAction(config);
			}

			var animations = new List<AbstractIntervalAction> { ClassicActionPlans.InfoPanel.Win(_eventAggregator) };

			foreach (var winLine in winLines)
			{
				animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, winLine.LineIndex));
			}

			animations = new List<AbstractIntervalAction> { new ParallelInterval(animations), ReelsEngine.BaseGame.ActionPlans.Delay(1500) };

			var engConfig = engine.ReelConfig;
			if (lastSpin)
			{
				foreach (var line in winLines)
				{
					animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
					// Unlike the separate-lines plan, the overlay is shown even for line index 0,
					// and lines keep their given order without sound.
					animations.Add(ClassicActionPlans.Lines.Show(_linesSceneObject, line.LineIndex));
					animations.Add(this.GetInfoPanelAnimation(viewReels, line));

					var icons = new List<AbstractIntervalAction>();
					int maxDelay = 0;
					foreach (var iconIndex in line.IconsIndexes)
					{
						int reelNumber = iconIndex % engConfig.ReelCount;
						int lineNumber = iconIndex / engConfig.ReelCount;
						int viewIndex = viewReels[reelNumber][lineNumber];
						if (viewIndex == _gapIndex)
						{
							maxDelay = Math.Max(maxDelay, 1500);
							continue;
						}

						var animationName = this.GetAnimationName(viewIndex, reelNumber, lineNumber, line);
						maxDelay = Math.Max(maxDelay, engine.IconModel.Icon(reelNumber, viewIndex, true).Actions[animationName].DurationInMilliseconds);

						icons.Add(ReelsEngine.BaseGame.ActionPlans.Line.StartAnimationOnIcon(engine, reelNumber, lineNumber, animationName));
					}

					animations.Add(new ParallelInterval(icons));
					animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(maxDelay));
					animations.Add(new FuncIntervalAction(() => engine.StopAllAnimations(), true));
					animations.Add(ReelsEngine.BaseGame.ActionPlans.Delay(750));
				}
			}
			else
			{
				animations.Add(ClassicActionPlans.Lines.HideAll(_linesSceneObject));
			}

			AbstractIntervalAction animation = new SequenceInterval(animations);

			if (lastSpin)
			{
				animation = new RepeatInterval(animation);
			}

			return new SequenceInterval(new EmptyIntervalAction { DurationInMilliseconds = 50 },
								ReelsEngine.BaseGame.ActionPlans.Sounds.Play(sounds.GetWinSound()),
								animation,
								ReelsEngine.BaseGame.ActionPlans.Sounds.Stop(sounds.GetWinSound()));
		}

		/// <summary>
		/// Shows the no-win message alongside a NoWinDelay pause. The bet value is read when the
		/// plan is built, not when it runs.
		/// </summary>
		protected virtual AbstractIntervalAction CreateNoWinAction(ISpinConfig config)
		{
			return new ParallelInterval(
				ClassicActionPlans.InfoPanel.NoWin(_eventAggregator, _betManager.CurrentLines, _betManager.CurrentBet.Value),
				new DelayAction(config.NoWinDelay)
			);
		}

		/// <summary>
		/// Uses the anticipation model's stop plan when one is set, otherwise the shared plan with
		/// this builder's anticipator activator; the spin loop sound fades out only after that stop
		/// plan completes.
		/// </summary>
		public override AbstractIntervalAction BuildStopAnticipatedSpinPlan(List<List<int>> viewReels, IAnticipationConfig config, ISpinConfig spinConfig, IReelSoundModel sounds)
		{
			var animations = new List<AbstractIntervalAction>();

			var animation = _anticipationModel != null
				? _anticipationModel.BuildAnticipatedSpinStopPlan(viewReels, spinConfig, sounds)
				: SOLMETOR.Core.ActionPlan.ActionPlans.Spin.AnticipationSpinStop(engine, viewReels, config, spinConfig, this.anticipatorActivator, sounds);
			animations.Add(animation);
			animations.Add(ReelsEngine.BaseGame.ActionPlans.Sounds.FadeStop(sounds.GetStartSpinSound()));

			return new SequenceInterval(animations);
		}

		/// <summary>
		/// Hook for the start of the spin; by default it waits until every reel has accelerated.
		/// </summary>
		protected virtual AbstractIntervalAction SpinStart(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
		{
			return WaitForAccelerateReels(engine, delay, velocity, accelerationTime);
		}

		/// <summary>
		/// Each reel is stopped on its column of viewReels with stop sound 0, one reel per delay
		/// step; the plan then waits for the whole slot to stop before fading the spin sound.
		/// </summary>
		protected virtual AbstractIntervalAction RegularSpinStop(ReelEngine engine, int delay, List<List<int>> viewReels, IReelSoundModel sounds)
		{
			return new SequenceInterval(
						ReelAction(engine.ReelConfig.ReelCount, delay,
							(reel) =>
							{
								engine.Stop(reel, viewReels[reel]);
								ReelsEngine.BaseGame.ActionPlans.Sounds.Play(sounds.GetStopReelSound(0)).End();
							}),
						WaitForSlotStop(engine),
						ReelsEngine.BaseGame.ActionPlans.Sounds.FadeStop(sounds.GetStartSpinSound())
			);
		}

		/// <summary>
		/// Starts reels 0 to ReelCount−1 in order, each with the same velocity and acceleration
		/// time.
		/// </summary>
		protected virtual AbstractIntervalAction AccelerationReel(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
		{
			return ReelAction(engine.ReelConfig.ReelCount, delay,
										(reel) => engine.Start(reel, velocity, accelerationTime));
		}

		protected virtual AbstractIntervalAction WaitForAccelerateReels(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
		{
			var reels = AccelerationReel(engine, delay, velocity, accelerationTime);
			var wait = new EmptyIntervalAction();
			// With this duration the wait never completes on its own; only the End call in the
			// handler below finishes it.
			wait.DurationInMilliseconds = int.MinValue; // Wait until 'End()' called manualy

			// One bit per reel; with 5 reels the mask starts at 31 (binary 11111).
			int reelAccelerateMask = (1 << engine.ReelConfig.ReelCount) - 1;
			Action<int> onReelAccelerated = null;
			onReelAccelerated = (reel) =>
			{
				// Clearing an already cleared bit changes nothing, so repeated events for one reel
				// are harmless. The handler unsubscribes itself once the last bit clears.
				reelAccelerateMask &= ~(1 << reel);
				if (reelAccelerateMask == 0)
				{
					wait.End();
					engine.ReelAccelerated -= onReelAccelerated;
				}
			};
			// Subscribed when the plan is built, not when it runs, so acceleration events from
			// that point on count.
			engine.ReelAccelerated += onReelAccelerated;

			// Runs the wait and the staggered starts together, so the plan finishes only after
			// both the start sequence and every acceleration event.
			return new ParallelInterval(wait, reels);
		}

		protected virtual AbstractIntervalAction WaitForSlotStop(ReelEngine engine)
		{
			return ReelsEngine.BaseGame.ActionPlans.Spin.WaitForSlotStop(engine);
		}

		/// <summary>
		/// Creates one step per reel carrying reelsDelay and the reel number; when a step's value
		/// changes it calls reelsNumberChange with that number. Steps run in sequence from reel 0,
		/// and zero reels give an empty sequence.
		/// </summary>
		protected virtual AbstractIntervalAction ReelAction(int reelsCount, int reelsDelay, Action<int> reelsNumberChange)
		{
			var actions = new List<AbstractIntervalAction>();
			for (int i = 0; i < reelsCount; ++i)
			{
				var changeReel = new DiscreteIntervalAction<int>().WithParameters(reelsDelay, i);
				changeReel.ValueChange += reelsNumberChange;
				actions.Add(changeReel);
			}

			return new SequenceInterval(actions);
		}
		#endregion
	}
}
