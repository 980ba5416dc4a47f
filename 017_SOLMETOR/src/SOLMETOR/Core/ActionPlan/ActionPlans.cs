/*
 * Builds timed action sequences for a slot reel game: staggered reel stops with optional
 * anticipation delays and sounds, win sounds for each line batch, and line and icon win
 * animations. Each factory returns an AbstractIntervalAction, usually a SequenceInterval of
 * FuncIntervalAction steps and delays, so the engine, sounds and renderer are not touched until
 * the sequence runs. Line animations and line sounds walk AnimationLinesData the same way: batch 0
 * first, then each later batch in order. Both fall back to the blink duration when no animation
 * length is found. Sound control sends an event to a nearby ancestor state machine when one has
 * the needed state, and otherwise calls the sound directly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.ReelsSceneObjects;
using ReelsEngine.Lines;
using ReelsEngine.BaseGame.Config;
using Evtero.Entities;

namespace SOLMETOR.Core.ActionPlan
{
	public static class ActionPlans
	{
		/// <summary>
		/// Wraps an empty action whose only effect is its duration in milliseconds, so it serves as
		/// a pause between the steps of a sequence.
		/// </summary>
		public static AbstractIntervalAction Delay(int time)
		{
			AbstractIntervalAction delay = new EmptyIntervalAction();
			delay.DurationInMilliseconds = time;
			return delay;
		}

		public static class Spin
		{
			/// <summary>
			/// Returns an action that finishes once the engine reports reelNumber stopped. The
			/// handler is attached when this method is called, not when the action starts, so a
			/// stop that happens earlier in the sequence still sets Skip. The handler detaches
			/// itself after the first matching stop.
			/// </summary>
			public static AbstractIntervalAction WaitForStopReel(ReelEngine engine, int reelNumber)
			{
				var wait = new WaitAction();
				// Declared as null first so the lambda can refer to itself when it unsubscribes.
				Action<int> OnReelStoped = null;
				OnReelStoped = reel =>
				{
					if (reel == reelNumber)
					{
						wait.Skip = true;
						engine.ReelStoped -= OnReelStoped;
					}
				};

				engine.ReelStoped += OnReelStoped;
				return wait;
			}

			/// <summary>
			/// Builds the full stop sequence: for each reel, a delay followed by the stop call with
			/// that reel's target icons from viewReels. Anticipators are tracked in parallel arrays
			/// indexed by anticipator number. When one is a single hit short of MinIconsForWin on a
			/// reel it covers, that reel's delay is lengthened and an acceleration loop plays. Each
			/// hit queues an anticipator sound to play after the reel lands.
			/// </summary>
			public static AbstractIntervalAction AnticipationSpinStop(ReelEngine engine, List<List<int>> viewReels, IAnticipationConfig config, ISpinConfig spinConfig, IReelAnimationActivator anticipatorActivators, IReelSoundModel sounds)
			{
				// Number of this anticipator's reels processed so far while the plan is built.
				int[] anticipatorCounter = new int[config.AnticipationIcons.Length];
				// Number of reels that scored an anticipation hit for this anticipator. It also
				// serves as the index of the next anticipator sound.
				int[] anticipationCount = new int[config.AnticipationIcons.Length];
				// Set once an anticipator can no longer reach its minimum, so later reels skip it
				// entirely.
				bool[] isAnticipatorStoped = new bool[config.AnticipationIcons.Length];
				List<AbstractIntervalAction> result = new List<AbstractIntervalAction>();
				var newReelSpeed = new Vector2D(0, config.AnticipatedSpinSpeed);

				// Counts stop events heard at run time. At the end it is compared with the reel
				// count to decide whether one more stop sound is needed.
				int playCounter = 0;
				// Restarts the first stop sound on each reel stop; the reel argument is ignored.
				Action<int> playstop = reel =>
				{
					playCounter += 1;
					var stopSound = sounds.GetStopReelSound(0);
					if (stopSound != null)
					{
						stopSound.Stop();
						stopSound.Play();
					}
				};

				// Because the subscription happens inside an action, stop sounds are counted only
				// from when the sequence starts. The final step removes the handler again.
				result.Add(new FuncIntervalAction(() =>
				{
					engine.ReelStoped += playstop;
				}));

				for (int reelNumber = 0; reelNumber < viewReels.Count; reelNumber++)
				{
					var closureReel = reelNumber;
					// Remembers where this reel's delay sits so an anticipation hit on this reel
					// can swap it. delayExtended keeps a second anticipator from extending the
					// same reel twice.
					int delayIndex = result.Count;
					bool delayExtended = false;
					result.Add(Delay(spinConfig.SpinStopDelay));
					result.Add(new FuncIntervalAction(() => engine.Stop(closureReel, viewReels[closureReel])));

					//for various anticipators
					for (int anticipatorNum = 0; anticipatorNum < config.AnticipationIcons.Length; anticipatorNum++)
					{
						//variuos anticipators
						if (!isAnticipatorStoped[anticipatorNum] && Array.IndexOf(config.AnticipationReels[anticipatorNum], closureReel) != -1)
						{
							int closureAnticipator = anticipatorNum;
							anticipatorCounter[anticipatorNum]++;

							// Extends when this anticipator is one hit short. Example:
							// MinIconsForWin 3 with two earlier hits gives 2 >= 2, so this reel
							// waits ContinueDurationAnticipating instead of SpinStopDelay.
							if (!delayExtended && anticipationCount[closureAnticipator] >= config.MinIconsForWin[closureAnticipator] - 1)
							{
								delayExtended = true;
								result[delayIndex] = ActionPlans.Delay(config.ContinueDurationAnticipating);
								// Inserting at delayIndex pushes the longer delay and the stop
								// call one place later, so the volume drop and the acceleration
								// loop start before the wait.
								result.Insert(delayIndex, new FuncIntervalAction(() =>
								{
									sounds.GetStartSpinSound().Player.Volume = 0.8f;
									var anticipateLoop = sounds.GetReelAccelerationSound();
									if (anticipateLoop != null)
									{
										anticipateLoop.Play();
									}
								}));//if num anticipator reels incremented on specific value that overlow anticipator hits, extend itr
							}

							// A hit waits for this reel to actually stop, then plays the sound
							// picked by hit order: the first hit plays index 0, the second plays
							// index 1.
							if (CheckAnticipationSound(config, viewReels, closureReel, anticipatorNum))
							{
								// Captured before the increment so each closure keeps its own
								// index.
								int nextSoundIndex = anticipationCount[closureAnticipator];
								anticipationCount[closureAnticipator]++;
								result.Add(ActionPlans.Spin.WaitForStopReel(engine, closureReel));
								result.Add(new FuncIntervalAction(() =>
								{
									var sound = sounds.GetAnticipatorSound(nextSoundIndex, closureAnticipator);
									if (sound != null)
									{
										sound.Play();
									}
								}));
							}
							else
							{
								// Reels not yet processed plus hits so far is the most this
								// anticipator can still reach. Example: 5 anticipation reels, the
								// third processed with no hits: 5 - 3 + 0 = 2, below a minimum of
								// 3, so the anticipator is dropped.
								if (config.AnticipationReels[anticipatorNum].Length - anticipatorCounter[anticipatorNum] + anticipationCount[closureAnticipator] < config.MinIconsForWin[closureAnticipator])
								{
									if (anticipationCount[closureAnticipator] > 0)
									{
										// Reels showing this anticipator's icons are collected
										// when the plan is built. Every anticipator sound played
										// so far, indexed by hit order, is stopped once this
										// reel lands.
										var affectedReels = viewReels.Select((r, i) => new { Reels = r, Index = i })
											.Where(r => r.Reels.Contains(config.AnticipationIcons[anticipatorNum]) || (config.AdditionalAnticipationIcons != null && r.Reels.Any(reelIcon => config.AdditionalAnticipationIcons[anticipatorNum].Contains(reelIcon))))
											.Select(r => r.Index).ToList();
									
										// Copied so the stop loop covers exactly the sounds queued
										// up to this point.
										int playedSounds = anticipationCount[closureAnticipator];
										result.Add(ActionPlans.Spin.WaitForStopReel(engine, closureReel));
										result.Add(new FuncIntervalAction(() =>
										{
											for (int soundIndex = 0; soundIndex < playedSounds; soundIndex++)
											{
												{
													var sound = sounds.GetAnticipatorSound(soundIndex, closureAnticipator);
													if (sound != null)
													{
														sound.Stop();
													}
												}
											}
										}));
									}
									isAnticipatorStoped[anticipatorNum] = true;
								}
							}
						}

						// Added once per anticipator for every reel, after that reel's stop call
						// and any queued wait. The volume is back to full and an acceleration loop
						// begun for this reel has ended before the next reel's delay.
						result.Add(new FuncIntervalAction(() =>
						{
							sounds.GetStartSpinSound().Player.Volume = 1f;
							var anticipateLoop = sounds.GetReelAccelerationSound();
							if (anticipateLoop != null)
							{
								anticipateLoop.Stop();
							}
						}));
					}
				}

				// Waits on the engine's last reel index from ReelConfig, not on viewReels.Count.
				result.Add(ActionPlans.Spin.WaitForStopReel(engine, engine.ReelConfig.ReelCount - 1));
				result.Add(new FuncIntervalAction(() =>
				{
					engine.ReelStoped -= playstop;
					
					// If the handler heard fewer stop events than there are reels in viewReels,
					// one extra stop sound plays. With 5 reels and 4 events heard, it plays once.
					if (playCounter < viewReels.Count)
					{
						playstop(0);//due to last reel stop sound is muted in spin-packets emulator mode, we need to play it
					}
				}));

				return new SequenceInterval(result);
			}

			/// <summary>
			/// Decides whether a reel counts as an anticipation hit. Without combinations, the
			/// whole reel column is searched for the anticipator's icon or one of its additional
			/// icons. With combinations, each combination gives a row per reel, and the icon at
			/// that row is checked against every anticipator's main icon, not only this one's.
			/// </summary>
			private static bool CheckAnticipationSound(IAnticipationConfig config, List<List<int>> viewReels, int reelNum, int anticipatorNum)
			{
				var reel = viewReels[reelNum];
				if (config.AnticipationCombinations == null)
				{
					return reel.Contains(config.AnticipationIcons[anticipatorNum]) || (config.AdditionalAnticipationIcons != null && reel.Any(reelIcon => config.AdditionalAnticipationIcons[anticipatorNum].Contains(reelIcon)));
				}
				return config.AnticipationCombinations.Any(combination => config.AnticipationIcons.Contains(reel[combination[reelNum]]));
			}
		}

		public static class Sounds
		{
			/// <summary>
			/// Plays when the action runs; a null sound turns the action into a no-op.
			/// </summary>
			public static AbstractIntervalAction Play(Evtero.Scene.V2.SoundPlayerSceneObject sound) //Play started from begginning.
			{
				Action program = () =>
					{
						if (sound != null)
							sound.Play();
					};
				return new FuncIntervalAction(program);
			}

			/// <summary>
			/// Marks the sound as looping, then hands playback to the nearest of up to three
			/// ancestors that has a "sound" state. When none does, the sound plays itself.
			/// </summary>
			public static AbstractIntervalAction PlayLooping(Evtero.Scene.V2.SoundSceneObject sound)
			{
				return new FuncIntervalAction(() =>
					{
						if (sound == null)
							return;

						sound.Loop = true;
						var soundObject = GetParentWithRequiredState(sound, "sound");
						if (soundObject != null)
							SendEvent(soundObject, "sound");
						else
							sound.Play();
					});
			}

			/// <summary>
			/// Sends "stop_sound" to the nearest qualifying ancestor, or stops the sound directly
			/// when no ancestor within three levels has that state.
			/// </summary>
			public static AbstractIntervalAction Stop(Evtero.Scene.V2.SoundPlayerSceneObject sound)
			{
				Action program = () =>
					{
						if (sound == null)
							return;
						var soundObject = GetParentWithRequiredState(sound, "stop_sound");
						if (soundObject != null)
							SendEvent(soundObject, "stop_sound");
						else
							sound.Stop();
					};
				return new FuncIntervalAction(program);
			}

			/// <summary>
			/// Sends "pause" to a qualifying ancestor; without one, the sound is simply stopped.
			/// </summary>
			public static AbstractIntervalAction Pause(Evtero.Scene.V2.SoundSceneObject sound) //Can be resumed from point of stop.
			{
				Action program = () =>
					{
						if (sound == null)
							return;
						var soundObject = GetParentWithRequiredState(sound, "pause");
						if (soundObject != null)
							SendEvent(soundObject, "pause");
						else
							sound.Stop();
					};
				return new FuncIntervalAction(program);
			}

			/// <summary>
			/// Fades through the ancestor's "fade_out" state unless that ancestor is currently in
			/// "stop_sound". In that case, or when no ancestor has the state, the sound is stopped
			/// directly.
			/// </summary>
			public static AbstractIntervalAction FadeStop(Evtero.Scene.V2.SoundSceneObject sound)
			{
				Action program = () =>
					{
						if (sound == null)
							return;
						var soundObject = GetParentWithRequiredState(sound, "fade_out");
						if (soundObject != null && GetCurrentState(soundObject) != "stop_sound")
							SendEvent(soundObject, "fade_out");
						else
							sound.Stop();
					};
				return new FuncIntervalAction(program);
			}

			/// <summary>
			/// Starts at the sound's parent, not the sound itself, and checks at most three levels.
			/// Returns null on reaching the root, or after three levels without a state machine
			/// that defines stateName.
			/// </summary>
			static Evtero.Scene.V2.SceneObject GetParentWithRequiredState(Evtero.Scene.V2.SoundPlayerSceneObject sound, string stateName)
			{
				const int levelsToCheckForState = 3;
				Evtero.Scene.V2.SceneObject parent = sound.Parent;
				for (int i = 0; i < levelsToCheckForState; i++)
				{
					if (parent == null)
						return null;
					if (parent.StateMachine != null && parent.StateMachine.FindStateById(stateName) != null)
						return parent;

					parent = parent.Parent;
				}
				return null;
			}

			/// <summary>
			/// Reads the Id of the first active state, so the state machine is expected to have at
			/// least one active state.
			/// </summary>
			static string GetCurrentState(Evtero.Scene.V2.SceneObject o)
			{
				return o.StateMachine.GetActiveStates()[0].Id;
			}

			static void SendEvent(Evtero.Scene.V2.SceneObject o, string name)
			{
				o.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>(name));
			}

			/// <summary>
			/// Builds the win-sound sequence using the same batch order and duration rules as
			/// StartLineAnimations: a generic win sound for batch 0, then one icon sound per later
			/// batch, each held for that batch's animation time.
			/// </summary>
			public static AbstractIntervalAction StartLineSound(ReelEngine engine, AnimationLinesData animationData, string animation, float blinkDuration, int blinkIterations, IReelSoundModel sounds,
															 List<int> wildIcons, IWildEnumerator wildEnumerator, List<List<int>> viewReels, IReelAnimationActivator wildActivator = null)
			{
				var actions = new List<AbstractIntervalAction>();
				// The spin start sound is stopped first, so the returned sequence always holds at
				// least this action.
				actions.Add(Stop(sounds.GetStartSpinSound()));
				// Batch 0 holds the generic win sound for the wild cycle animation length of its
				// first wild icon. When there is no wild or no activator, it holds for one blink.
				if (animationData[0].LinesBatch.Count != 0)
				{
					int wildDuration = 0;
					if (wildActivator != null && animationData[0].Wilds.Count > 0)
					{
						var animatedWildIndex = animationData[0].IconsBatch.FindAll(p => wildIcons.Contains(p.DrawableIndex)).FirstOrDefault();
						if (animatedWildIndex != null)
						{
							wildDuration = wildActivator.AnimationDuration(new ReelActivatorParameters(animatedWildIndex.Reel, animatedWildIndex.Line, animatedWildIndex.DrawableIndex, WildActivator.CycleAnimation));
						}
					}
					actions.Add(Play(sounds.GetWinSound()));
					// Blink is built with a null renderer only to read its duration; the renderer
					// is used only inside its ValueChange handler.
					actions.Add(ActionPlans.Delay(wildDuration > 0 ? wildDuration : ActionPlans.Line.Blink(null, blinkDuration, blinkIterations).DurationInMilliseconds));
					actions.Add(Stop(sounds.GetWinSound()));
				}
				for (int i = 1; i < animationData.Count; i++)
				{
					// Longest icon animation named by animation among the animated icons. It is
					// replaced by the wild activator's duration when the batch has wilds.
					int animationTime = 0;
					int nonWildIcon = -1;
					foreach (var index in animationData[i].IconsBatch)
					{
						if (index.IsAnimated)
						{
							Evtero.Actions.Interval.AbstractIntervalAction animationAction;
							var icon = engine.IconModel.Icon(0, index.DrawableIndex, true);
							if (icon != null && icon.Actions.TryGetValue(animation, out animationAction) && animationAction.DurationInMilliseconds > animationTime)
							{
								animationTime = animationAction.DurationInMilliseconds;
							}
							if (animationData[i].Wilds.Count > 0 && wildActivator != null)
							{
								int iconWild = -1;
								// Keeps the last wild icon in the batch. The activator duration
								// uses that icon at the current animated icon's position and
								// overwrites the longest-animation value, so the last animated
								// icon decides.
								foreach (var found in animationData[i].IconsBatch.Where(batchIcon => wildIcons.Any(wild => wild == batchIcon.DrawableIndex)))
								{
									iconWild = found.DrawableIndex;
								}
								if (iconWild != -1)
								{
									var animatedWildIndex = wildEnumerator.GetIconIndex(iconWild, index.Reel, index.Line, viewReels);
									animationTime = wildActivator.AnimationDuration(new ReelActivatorParameters(index.Reel, index.Line, animatedWildIndex, WildActivator.CycleAnimation));
								}
							}
							// The first animated icon that is not a wild picks the line's win
							// sound. Icons after it still add to the animation time.
							if (nonWildIcon == -1 && !wildIcons.Any(wildIcon => wildIcon == index.DrawableIndex))
							{
								nonWildIcon = index.DrawableIndex;
							}
						}
					}
					// Zero means no duration was found, so one blink's length is used.
					animationTime = animationTime > 0 ? animationTime : ActionPlans.Line.Blink(null, blinkDuration, blinkIterations).DurationInMilliseconds;
					// When no animated icon is non-wild, the first icon of the batch supplies the
					// sound. An empty batch leaves -1 for GetIconSound.
					if (nonWildIcon == -1 && animationData[i].IconsBatch != null && animationData[i].IconsBatch.Count > 0)
					{
						nonWildIcon = animationData[i].IconsBatch[0].DrawableIndex;
					}
					var sound = engine.IconModel.GetIconSound(nonWildIcon);
					actions.Add(Play(sound));
					actions.Add(ActionPlans.Delay(animationTime));
					actions.Add(Stop(sound));
				}

				if (actions.Count > 0)
				{
					return new SequenceInterval(actions);
				}
				else
				{
					return new EmptyIntervalAction();
				}
			}
		}

		public static class Line
		{
			/// <summary>
			/// Returns iterations repeats of a fade-out then fade-in on every drawable line's
			/// alpha, each half lasting blinkDuration. Lines are read when the value changes, so
			/// lines added after this is built still blink.
			/// </summary>
			public static AbstractIntervalAction Blink(IReelsLinesObject renderer, float blinkDuration, int iterations)
			{
				Action<byte> chageOpacity = alpha =>
				{
					foreach (var line in renderer.DrawableLines)
					{
						var color = line.Color;
						line.Color = new Color(color.R, color.G, color.B, alpha);
					}
				};
				// The interpolation truncates to a byte: halfway from 255 to 0 gives 127.5, cast
				// to 127.
				var fadeIn = new InterpolateIntervalAction<Byte>().WithParameters(blinkDuration, 0, 255, 
					(v1, v2, amount) => (Byte)(v1 + (v2 - v1) * amount));
				fadeIn.ValueChange += chageOpacity;
				var fadeOut = new InterpolateIntervalAction<Byte>().WithParameters(blinkDuration, 255, 0, 
					(v1, v2, amount) => (Byte)(v1 + (v2 - v1) * amount));
				fadeOut.ValueChange += chageOpacity;
				// Fade-out runs first, so lines start opaque, dip to transparent and end opaque
				// again.
				var blink = new SequenceInterval(fadeOut, fadeIn);

				return new RepeatInterval(blink, iterations);
			}

			/// <summary>
			/// The entity is looked up at run time, so it is whatever icon is stopped at that reel
			/// and line when the action runs.
			/// </summary>
			public static AbstractIntervalAction StartAnimationOnIcon(ReelEngine engine, int reelIndex, int lineIndex, string animation)
			{
				Action func = () =>
				{
					Entity icon = engine.GetStopedEntity(reelIndex, lineIndex);
					engine.StartAnimation(icon, animation);
				};
				return new FuncIntervalAction(func);
			}

			public static AbstractIntervalAction StopAnimationOnIcon(ReelEngine engine, int reelIndex, int lineIndex, string animation)
			{
				Action func = () =>
				{
					Entity icon = engine.GetStopedEntity(reelIndex, lineIndex);
					engine.StopAnimation(icon, animation);
				};
				return new FuncIntervalAction(func);
			}

			/// <summary>
			/// Resets and removes the current lines before adding the new ones, so only this batch
			/// is drawn.
			/// </summary>
			public static AbstractIntervalAction AddLinesToDraw(IReelsLinesObject renderer, List<ColoringLine> lines)
			{
				var cleanLines = ClearLines(renderer);
				var addLines = new FuncIntervalAction(() => { renderer.DrawableLines.AddRange(lines); });

				return new SequenceInterval(cleanLines, addLines);
			}

			/// <summary>
			/// Restores full alpha before clearing, so a line left mid-blink is opaque if it is
			/// drawn again.
			/// </summary>
			public static AbstractIntervalAction ClearLines(IReelsLinesObject renderer)
			{
				return new FuncIntervalAction(() =>
				{
					foreach (var line in renderer.DrawableLines)
					{
						var color = line.Color;
						line.Color = new Color(color.R, color.G, color.B, 255);
					}
					renderer.DrawableLines.Clear();
				});
			}

			/// <summary>
			/// Plays the win presentation batch by batch. Batch 0 draws all of its lines and can
			/// start wild cycle animations. Each later batch swaps wild animations by the
			/// difference from the previous batch, starts "repeated" on its animated icons, and
			/// blinks its lines for the batch's animation time. It then stops those animations and
			/// clears the lines. The animation argument is used only to look up durations.
			/// </summary>
			public static AbstractIntervalAction StartLineAnimations(ReelEngine engine, IReelsLinesObject renderer, AnimationLinesData animationData, string animation, float blinkDuration, int blinkIterations,
																	 List<int> wildIcons, IWildEnumerator wildEnumerator, List<List<int>> viewReels, IReelAnimationActivator wildActivator = null)
			{
				float animationTime = 0;
				// One blink instance is reused by every TimedIntervalAction below.
				var blink = Blink(renderer, blinkDuration, blinkIterations);
				var actions = new List<AbstractIntervalAction>();

				if (animationData[0].LinesBatch.Count > 0)
				{
					actions.Add(AddLinesToDraw(renderer, animationData[0].LinesBatch));
					// Wild durations come from the first wild icon in batch 0.
					if (wildActivator != null && animationData[0].Wilds.Count > 0)
					{
						Predicate<IconIndex> predicate = p => wildIcons.Contains(p.DrawableIndex);
						var animatedWildIndex = animationData[0].IconsBatch.FindAll(predicate).FirstOrDefault();
						if (animatedWildIndex != null)
						{
							animationTime = wildActivator.AnimationDuration(new ReelActivatorParameters(animatedWildIndex.Reel, animatedWildIndex.Line, animatedWildIndex.DrawableIndex, WildActivator.CycleAnimation));
						}

						// Wilds holds reel numbers here. Every batch 0 icon on such a reel gets
						// the cycle animation, whether it is wild or not.
						actions.Add(new FuncIntervalAction(() =>
						{
							for (int w = 0; w < animationData[0].Wilds.Count; w++)
							{
								int closure = animationData[0].Wilds[w];
								foreach (var index in animationData[0].IconsBatch.FindAll(p => p.Reel == closure))
								{
									wildActivator.Start(new ReelActivatorParameters(index.Reel, index.Line, index.DrawableIndex, WildActivator.CycleAnimation));
								}
							}
						}));
					}
					// Runs blink for the wild duration when one was found, otherwise for blink's
					// own length.
					actions.Add(new TimedIntervalAction(blink, animationTime > 0 ? animationTime : blink.DurationInMilliseconds));
				}
				for (int i = 1; i < animationData.Count; i++)
				{
					animationTime = 0;//inside loop
					// stopedCombination ends up as the icons of the previous batch that are absent
					// from this one. Removing those from nextCombination takes nothing away, so it
					// still holds every icon of this batch.
					var stopedCombination = new HashSet<IconIndex>(animationData[i - 1].IconsBatch);
					var nextCombination = new HashSet<IconIndex>(animationData[i].IconsBatch);

					stopedCombination.ExceptWith(nextCombination);
					nextCombination.ExceptWith(stopedCombination);

					// Wilds that are leaving have their cycle animation stopped. The wild index is
					// resolved now, at build time, from viewReels.
					foreach (var index in stopedCombination)
					{
						int iconIndex = index.DrawableIndex;
						if (wildActivator != null && wildIcons.Contains(iconIndex))
						{
							int closureReel = index.Reel;
							int wildPosition = index.Line;
							int wildIndex = wildEnumerator.GetIconIndex(index.DrawableIndex, closureReel, wildPosition, viewReels);
							actions.Add(new FuncIntervalAction(() => wildActivator.Stop(new ReelActivatorParameters(closureReel, wildPosition, wildIndex, WildActivator.CycleAnimation))));
						}
					}

					foreach (var index in nextCombination)
					{
						int iconIndex = index.DrawableIndex;
						if (wildActivator != null && wildIcons.Contains(iconIndex))
						{
							int closureReel = index.Reel;
							int wildPosition = index.Line;
							int wildIndex = wildEnumerator.GetIconIndex(index.DrawableIndex, closureReel, wildPosition, viewReels);
							actions.Add(new FuncIntervalAction(() => wildActivator.Start(new ReelActivatorParameters(closureReel, wildPosition, wildIndex, WildActivator.CycleAnimation))));
						}
					}

					// Animated icons set the duration as in StartLineSound. An icon that is not
					// animated resets the duration to the activator's value for that icon when an
					// activator exists, so the last such icon in the batch can override earlier
					// values.
					foreach (var index in animationData[i].IconsBatch)
					{
						if (index.IsAnimated)
						{
							Evtero.Actions.Interval.AbstractIntervalAction animationAction;
							var icon = engine.IconModel.Icon(0, index.DrawableIndex, true);
							if (icon != null && icon.Actions.TryGetValue(animation, out animationAction) && animationAction.DurationInMilliseconds > animationTime)
							{
								animationTime = animationAction.DurationInMilliseconds;
							}

							if (animationData[i].Wilds.Count > 0 && wildActivator != null)
							{
								Predicate<IconIndex> predicate = p => wildIcons.Contains(p.DrawableIndex);
								var animatedWildIndex = animationData[i].IconsBatch.FindAll(predicate).FirstOrDefault();
								if (animatedWildIndex != null)
								{
									animationTime = wildActivator.AnimationDuration(new ReelActivatorParameters(index.Reel, animatedWildIndex.Line, animatedWildIndex.DrawableIndex, WildActivator.CycleAnimation));
								}
							}
							actions.Add(StartAnimationOnIcon(engine, index.Reel, index.Line, "repeated"));
						}
						else
						{
							if (wildActivator != null)
							{
								animationTime = wildActivator.AnimationDuration(new ReelActivatorParameters(index.Reel, index.Line, index.DrawableIndex, WildActivator.CycleAnimation));
							}
						}
					}

					// Lines appear only after all start actions for this batch are queued, then
					// blink for the batch's duration.
					actions.Add(AddLinesToDraw(renderer, animationData[i].LinesBatch));
					actions.Add(new TimedIntervalAction(blink, animationTime > 0 ? animationTime : blink.DurationInMilliseconds));

					// Stops "repeated" on every icon of the batch, animated or not, before the
					// lines are cleared and the next batch begins.
					foreach (var index in animationData[i].IconsBatch)
					{
						actions.Add(StopAnimationOnIcon(engine, index.Reel, index.Line, "repeated"));
					}
					actions.Add(ClearLines(renderer));
				}
				if (actions.Count > 0)
				{
					return new SequenceInterval(actions);
				}
				else
				{
					return new EmptyIntervalAction();
				}
			}
		}
	}
}
