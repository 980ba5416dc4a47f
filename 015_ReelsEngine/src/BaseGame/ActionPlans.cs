/*
 * Builds the timed action plans that drive a reel slot: spinning the reels up, stopping them with
 * or without anticipation effects, playing and stopping sounds, and presenting winning lines. Each
 * method returns an AbstractIntervalAction tree made of sequences, parallel groups, repeats and
 * one-shot function steps, which the caller then runs. Waits tied to reel motion subscribe
 * handlers to ReelEngine events. Each handler ends its wait by setting Skip or calling End, and
 * removes itself once its condition is met. The line sound and line animation plans walk the same
 * AnimationLinesData batch by batch. They treat batch 0 as the opening all-lines display and
 * batches 1 onward as per-line steps, deriving each step's length from icon or wild animation
 * durations, with the blink length as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Entities;
using Evtero.Events;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.Lines;
using ReelsEngine.ReelsSceneObjects;

namespace ReelsEngine.BaseGame
{
    /// <summary>
    /// Реализация множества действий для рилсового движка.
    /// </summary>
    public static class ActionPlans
    {

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="AbstractIntervalAction"/> для ожидания.
        /// </summary>
        /// <param name="time">Необходимо подождать (в милисекундах).</param>
        /// <returns>Готовое действие.</returns>
        public static AbstractIntervalAction Delay(int time)
        {
            // A pause with no effect of its own. Its only content is the duration, so placing it
            // in a sequence shifts every later step by time milliseconds.
            var wait = new EmptyIntervalAction();
            wait.DurationInMilliseconds = time;
            return wait;
        }

        /// <summary>
        /// Plans that start the reels, stop them in order, and run the anticipation slowdown before
        /// the final reels stop.
        /// </summary>
        public static class Spin
        {
            /// <summary>
            /// Возвращает действие по ускорению/остановке барабанов. Возвращаемое действие начинается с задержки перед ускорением перого барабана. 
            /// </summary>
            /// <param name="reelsCount">Количество барабанов.</param>
            /// <param name="reelsDelay">Промежуток перед ускорением зачередных барабанов.</param>
            /// <param name="reelsNumberChange">Действия, выполняемые каждый раз когда начинает ускориться следующий барабан.</param>
            /// <returns>Готовое действие.</returns>
            public static AbstractIntervalAction ReelAction(int reelsCount, int reelsDelay, Action<int> reelsNumberChange)
            {
                // Builds one step per reel, each lasting reelsDelay, and chains them in a
                // sequence. For example, 5 reels and a delay of 200 give five 200 ms steps in a
                // row, so reels 0 to 4 are handled one after another rather than together.
                var reelActions = new List<AbstractIntervalAction>();
                for (int i = 0; i < reelsCount; i++)
                {
                    // Each step carries its reel index as its value. The callback attached below
                    // therefore receives 0, 1, 2 and so on, in step order.
                    var reelAction = new DiscreteIntervalAction<int>().WithParameters(reelsDelay, i);
                    reelAction.ValueChange += reelsNumberChange;
                    reelActions.Add(reelAction);
                }
                return new SequenceInterval(reelActions);
            }
            /// <summary>
            /// Starts every reel in turn and holds the plan until every reel has reported
            /// acceleration, not just until the last start call has been issued.
            /// </summary>
            private static AbstractIntervalAction WaitForAccelerateReels(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
            {
                // Each reel is started as its step in the staggered ReelAction comes up, using the
                // shared velocity and acceleration time.
                var accelerationAction = ReelAction(engine.ReelConfig.ReelCount, delay, reel => engine.Start(reel, velocity, accelerationTime));
                var wait = new EmptyIntervalAction();
                // This wait gets no fixed length of its own. The handler below finishes it through
                // End once the mask empties.
                wait.DurationInMilliseconds = int.MinValue;
                // One bit per reel in an int. For example, 5 reels give (1 << 5) - 1 = 31 =
                // 0b11111, and each bit is cleared when that reel reports.
                int reelAccelerateMask = (1 << engine.ReelConfig.ReelCount) - 1;
                Action<int> OnReelAccelerated = null;
                // The handler is declared first and assigned afterwards so that the lambda can
                // refer to itself when it unsubscribes.
                OnReelAccelerated = (reel) =>
                {
                    // Clearing a bit that is already clear changes nothing, so a repeated report
                    // for the same reel cannot end the wait early.
                    reelAccelerateMask &= ~(1 << reel);
                    if (reelAccelerateMask == 0)
                    {
                        wait.End();
                        engine.ReelAccelerated -= OnReelAccelerated;
                    }
                };
                // The subscription is made when the plan is built, not when it runs. Reports that
                // arrive before the plan starts still clear their bits.
                engine.ReelAccelerated += OnReelAccelerated;
                // The start sequence and the wait run side by side, so the whole action lasts
                // until the slower of the two finishes.
                return new ParallelInterval(wait, accelerationAction);
            }
            /// <summary>
            /// Spin start is exactly the wait-for-acceleration plan. Callers rely on it ending only
            /// after all reels have accelerated.
            /// </summary>
            public static AbstractIntervalAction SpinStart(ReelEngine engine, int delay, Vector2D velocity, int accelerationTime)
            {
                return WaitForAccelerateReels(engine, delay, velocity, accelerationTime);
            }

            /// <summary>
            /// Stops the reels one by one at delay intervals, each onto its column from viewReels,
            /// then waits until the engine reports that the whole slot has stopped.
            /// </summary>
            public static AbstractIntervalAction RegularSpinStop(ReelEngine engine, int delay,  List<List<int>> viewReels, IReelSoundModel sounds)
            {
                var reelActions = new List<AbstractIntervalAction>();
                reelActions.Add(ReelAction(engine.ReelConfig.ReelCount, delay, reel =>
                {
                    // viewReels must hold one column per reel index that ReelAction produces,
                    // which means ReelConfig.ReelCount entries.
                    engine.Stop(reel, viewReels[reel]);
                    var stopSound = sounds.GetStopReelSound(reel);
                    if (stopSound != null)
                        stopSound.Play();
                }));
                // Without this step the plan would end as soon as the last stop command was
                // issued, while the reels were still decelerating.
                reelActions.Add(WaitForSlotStop(engine));
                return new Sequence(reelActions).AsInterval();
            }

            /// <summary>
            /// Returns a wait that is released by the engine's SlotsStoped event. The handler
            /// detaches after the first event it sees.
            /// </summary>
            public static AbstractIntervalAction WaitForSlotStop(ReelEngine engine)
            {
                var wait = new WaitAction();
                Action onSlotStoped = null;
                onSlotStoped = () =>
                {
                    wait.Skip = true;
                    engine.SlotsStoped -= onSlotStoped;
                };
                // The handler is attached at build time. A SlotsStoped event raised before the
                // wait runs therefore already sets Skip, and the wait passes straight through.
                engine.SlotsStoped += onSlotStoped;
                return wait;
            }

            /// <summary>
            /// Like WaitForSlotStop, but released only when one particular reel reports that it has
            /// stopped.
            /// </summary>
            public static AbstractIntervalAction WaitForStopReel(ReelEngine engine, int reelNumber)
            {
                var wait = new WaitAction();
                Action<int> OnReelStoped = null;
                OnReelStoped = (reel) =>
                {
                    // Stop events for other reels are ignored, and the handler stays subscribed
                    // until its own reel stops.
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
            /// Same reel-stop wait as WaitForStopReel, but it also runs action inside the event
            /// handler, at the moment the reel stops.
            /// </summary>
            private static AbstractIntervalAction ActionWhenReelStop(ReelEngine engine, int reelNumber, Action action)
            {
                var wait = new WaitAction();
                Action<int> OnReelStoped = null;
                OnReelStoped = (reel) =>
                {
                    if (reel == reelNumber)
                    {
                        wait.Skip = true;
                        // The action runs within the engine's event dispatch, before the handler
                        // unsubscribes.
                        action();
                        engine.ReelStoped -= OnReelStoped;
                    }
                };
                engine.ReelStoped += OnReelStoped;
                return wait;
            }

            /// <summary>
            /// Builds the stop plan with anticipation. Reels stop one by one, and for each
            /// anticipator the method counts how many of that anticipator's reels show its icon.
            /// After MinIconsForWin - 1 hits, the remaining reels speed up and wait longer before
            /// stopping. Once a win becomes impossible, the anticipator is cancelled and its
            /// effects are stopped. All decisions are made while the plan is built, because
            /// viewReels already holds the final columns.
            /// </summary>
            public static AbstractIntervalAction AnticipationSpinStop(
                ReelEngine engine,
                List<List<int>> viewReels,
                IAnticipationConfig config,
                ISpinConfig spinConfig,
                IReelAnimationActivator anticipatorActivators,
                IReelSoundModel sounds
            )
            {
                // Per anticipator, the number of that anticipator's reels visited so far.
                int[] anticipationIconsCount = new int[config.AnticipationIcons.Length];
                // Per anticipator, the number of visited reels whose column contains the
                // anticipator's icon.
                int[] successAnticipationIconsCount = new int[config.AnticipationIcons.Length];
                // Per anticipator, set once a win is no longer reachable. Later reels then skip
                // that anticipator entirely.
                bool[] isAnticipationCancell = new bool[config.AnticipationIcons.Length];
                var reelActions = new List<AbstractIntervalAction>();

                // The anticipation speed applies to the vertical component only.
                var velocity = new Vector2D(0, config.AnticipatedSpinSpeed);
                // Plays the stop sound whenever a reel changes direction, which replaces the
                // per-reel stop sound that RegularSpinStop plays directly.
                Action<int> playstop = (reel) =>
                {
                    var soundAction = sounds.GetStopReelSound(reel);
                    if (soundAction != null)
                        soundAction.Play();

                };
                // Subscribes at run time, when the plan starts. The matching unsubscribe is set up
                // by the last step of the plan.
                reelActions.Add(new FuncIntervalAction(() => { engine.ReelDirectionChange += playstop; }, once: true));
                // Assumes viewReels.Count equals ReelConfig.ReelCount, because the final wait
                // below targets reel ReelCount - 1.
                for (int i = 0; i < viewReels.Count; i++)
                {
                    int closureReel = i;

                    // Remembers where this reel's delay sits, so that an anticipator can later
                    // swap it for the longer anticipation delay.
                    int delayIndex = reelActions.Count;
                    reelActions.Add(Delay(spinConfig.SpinStopDelay));
                    reelActions.Add(new FuncIntervalAction(() => { engine.Stop(closureReel, viewReels[closureReel]); }, once: true));
                    // Position right after this reel's stop step. The acceleration sub-sequence is
                    // inserted here, ahead of anything appended for this reel.
                    int insertIndex = reelActions.Count;

                    for (int anticipatorNum = 0; anticipatorNum < config.AnticipationIcons.Length; anticipatorNum++)
                    {
                        // Only anticipators that are still active and list this reel among their
                        // AnticipationReels take part.
                        if (!isAnticipationCancell[anticipatorNum] && Array.IndexOf(config.AnticipationReels[anticipatorNum], i) != -1)
                        {
                            anticipationIconsCount[anticipatorNum]++;
                            int closureAnticipator = anticipatorNum;
                            // This is checked before the current reel's hit is counted. With
                            // MinIconsForWin = 3 and two earlier hits, 2 >= 2, so this reel waits
                            // ContinueDurationAnticipating instead of SpinStopDelay before
                            // stopping.
                            if (successAnticipationIconsCount[closureAnticipator] >= config.MinIconsForWin[closureAnticipator] - 1)
                            {
                                reelActions[delayIndex] = Delay(config.ContinueDurationAnticipating);
                            }
                            // The icon counts as present if it appears anywhere in this reel's
                            // final column.
                            if (viewReels[closureReel].Contains(config.AnticipationIcons[anticipatorNum]))
                            {
                                successAnticipationIconsCount[closureAnticipator]++;

                                // The hit that brings the count to exactly MinIconsForWin - 1, for
                                // example the 2nd of 3, starts anticipation. The plan waits for
                                // this reel to stop, plays the acceleration sound, and then speeds
                                // up every later reel.
                                if (successAnticipationIconsCount[closureAnticipator] == config.MinIconsForWin[closureAnticipator] - 1)
                                {
                                    var subSequence = new List<AbstractIntervalAction>();
                                    subSequence.Add(WaitForStopReel(engine, closureReel));
                                    subSequence.Add(ActionPlans.Sounds.Play(sounds.GetReelAccelerationSound()));
                                    subSequence.Add(new FuncIntervalAction(() =>
                                    {
                                        // Only reels after this one are changed. Reels that have
                                        // already stopped or are stopping keep their motion.
                                        for (int reelIndex = closureReel + 1; reelIndex < engine.ReelConfig.ReelCount; reelIndex++)
                                        {
                                            engine.ChangeVelocity(reelIndex, velocity, config.AcceleratedDuration);
                                        }
                                    }, once: false));

                                    // Inserting rather than appending places the acceleration
                                    // immediately after this reel's stop, before the activator
                                    // start that is appended just below.
                                    reelActions.Insert(insertIndex, new Sequence(subSequence).AsInterval());
                                }
                                else
                                {
                                    // Other hits still wait for this reel to land before starting
                                    // the icon's anticipation effect.
                                    reelActions.Add(WaitForStopReel(engine, closureReel));
                                }

                                int iconIndex = config.AnticipationIcons[anticipatorNum];
                                // Uses the first row of the column that shows the icon. If the
                                // icon appears more than once, only that first position is
                                // animated.
                                int iconPosition = viewReels[i].FindIndex(x => x == iconIndex);
                                // Starts the anticipator animation at that cell and plays the
                                // anticipator sound together, as one step.
                                reelActions.Add(new ParallelInterval(
                                    new FuncIntervalAction(() => anticipatorActivators.Start(new ReelActivatorParameters(closureReel, iconPosition, iconIndex, closureAnticipator)), once: true),
                                    ActionPlans.Sounds.Play(sounds.GetAnticipatorSound(closureReel, closureAnticipator))
                                    ));
                            }
                            else
                            {
                                // Counts the reels of this anticipator that are still to come.
                                // With reels {0, 2, 4}, MinIconsForWin = 3, a hit on reel 0 and a
                                // miss on reel 2, remains = 3 - 2 = 1, and 1 + 1 = 2 < 3, so a win
                                // is no longer possible.
                                int remains = config.AnticipationReels[anticipatorNum].Length - anticipationIconsCount[anticipatorNum];
                                if ((remains + successAnticipationIconsCount[closureAnticipator]) < config.MinIconsForWin[closureAnticipator])
                                {
                                    // Cleanup is needed only if some hit already started effects.
                                    // With zero hits the anticipator is simply marked as
                                    // cancelled.
                                    if (successAnticipationIconsCount[closureAnticipator] > 0)
                                    {
                                        reelActions.Add(WaitForStopReel(engine, closureReel));
                                        reelActions.Add(ActionPlans.Sounds.Stop(sounds.GetReelAccelerationSound()));
                                        bool isLose = successAnticipationIconsCount[anticipatorNum] < config.MinIconsForWin[closureAnticipator];
                                        // Collects, at build time, the indices of every reel whose
                                        // column contains the icon, later reels included.
                                        List<int> affectedReels = viewReels.Select((r, index) => new { Reels = r, Index = index }).Where(r => r.Reels.Contains(config.AnticipationIcons[anticipatorNum])).Select(r => r.Index).ToList();
                                        reelActions.Add(new FuncIntervalAction(() =>
                                        {
                                            foreach (var reel in affectedReels)
                                            {
                                                // Reels that show the icon but are not among this
                                                // anticipator's reels are left alone.
                                                if (Array.IndexOf(config.AnticipationReels[closureAnticipator], reel) >= 0)
                                                {
                                                    if (isLose)
                                                    {
                                                        anticipatorActivators.Stop(new ReelActivatorParameters(reel, closureAnticipator, -1, closureAnticipator));
                                                    }
                                                    SoundPlayerSceneObject soundAction = sounds.GetAnticipatorSound(reel, closureAnticipator);
                                                    if (soundAction != null)
                                                        soundAction.Stop();

                                                }
                                            }

                                        }, once: true));
                                    }
                                    // Once cancelled, this anticipator no longer counts hits,
                                    // changes delays, or starts effects on later reels.
                                    isAnticipationCancell[anticipatorNum] = true;
                                }
                            }
                        }
                    }
                }
                // Holds the plan until the last reel reports that it has stopped, then stops the
                // acceleration sound.
                reelActions.Add(WaitForStopReel(engine, engine.ReelConfig.ReelCount - 1));
                reelActions.Add(ActionPlans.Sounds.Stop(sounds.GetReelAccelerationSound()));
                // Attaches a one-shot handler that, on the next ReelStoped event after this step
                // runs, detaches both itself and the direction-change stop sound.
                reelActions.Add(new FuncIntervalAction(() => {
                    Action<int> stop = null;
                    stop = (_) =>
                    {
                        engine.ReelStoped -= stop;
                        engine.ReelDirectionChange -= playstop;
                    };
                    engine.ReelStoped += stop; }, once: true));
                return new Sequence(reelActions).AsInterval();
            }
        }

        /// <summary>
        /// Sound steps. The stop, pause and fade variants route through a state machine on a nearby
        /// parent when one defines the needed state, and otherwise act on the sound object
        /// directly.
        /// </summary>
        public static class Sounds
        {
            /// <summary>
            /// Иницилизирует воспроизведение звука.
            /// </summary>
            /// <param name="sound">Звук.</param>
            /// <returns>Готовые действия.</returns>
            public static AbstractIntervalAction Play(SoundPlayerSceneObject sound)
            {
                // A null sound produces a step that does nothing, so callers can pass model
                // lookups that may return null.
                return new FuncIntervalAction(() =>  { 
                    if(sound!=null)
                        sound.Play(); 
                }, once: false);
            }
            /// <summary>
            /// Иницилизирует цикличное воспроизведение звука.
            /// </summary>
            /// <param name="sound">Звук.</param>
            /// <returns>Готовые действия.</returns>
            public static AbstractIntervalAction PlayLooping(SoundPlayerSceneObject sound)
            {
                // Marks the sound as looping. If an ancestor has a "sound" state, it sends that
                // event instead of playing the sound directly.
                return new FuncIntervalAction(() => { 
                    if(sound != null)
                    {
                        sound.Loop = true;
                        // The ancestor's state machine takes over playback. The direct Play below
                        // runs only when no such ancestor is found.
                        var sceneObject = GetParentWithRequiredState(sound, "sound");
                        if (sceneObject != null)
                        {
                            ActionPlans.Sounds.PostEvent(sceneObject, "sound");
                            return;
                        }
                        sound.Play();
                    }
                }, once: false);
            }

            /// <summary>
            /// Инициализирует остановку звука.
            /// </summary>
            /// <param name="sound">Звук.</param>
            /// <returns>Готовые действия.</returns>
            public static AbstractIntervalAction Stop(SoundPlayerSceneObject sound)
            {
                // Prefers posting "stop_sound" to a parent that defines that state, and falls back
                // to stopping the sound object itself.
                return new FuncIntervalAction(() =>
                {
                    if (sound == null)
                        return;

                    var sceneObject = GetParentWithRequiredState(sound, "stop_sound");
                    if (sceneObject != null)
                    {
                        ActionPlans.Sounds.PostEvent(sceneObject, "stop_sound");
                        return;
                    }

                    sound.Stop();
                }, once: true);
            }

            /// <summary>
            /// Ищет родительский объект со стейтом с заданным именем
            /// </summary>
            /// <param name="sound">Искомый объект</param>
            /// <param name="stateName">Имя стейта</param>
            /// <returns>Найденный обьект или null</returns>
            public static SceneObject GetParentWithRequiredState(SceneObject sound, string stateName)
            {
                // Searches at most three levels up: parent, grandparent and great-grandparent. The
                // object passed in is never checked itself.
                int maxDepth = 3;

                var sceneObject = sound.Parent;
                for (int i = 0; i < maxDepth; i++)
                {
                    if (sceneObject == null)
                        return null;

                    // An ancestor qualifies only if it has a state machine and that machine
                    // contains a state with the given id.
                    if (sceneObject.StateMachine != null && sceneObject.StateMachine.FindStateById(stateName) != null)
                        return sceneObject;

                    sceneObject = sceneObject.Parent;
                }

                return null;
            }

            private static string GetCurrentState(SceneObject o)
            {
                // Reads the id of the first active state. The state machine must have at least one
                // active state.
                return o.StateMachine.GetActiveStates()[0].Id;
            }

            private static void PostEvent(SceneObject o, string name)
            {
                // The event name doubles as the target state id that GetParentWithRequiredState
                // looked up.
                o.StateMachine.SendEvent(new ParamEvent<string>(name));
            }

            /// <summary>
            /// Инициализирует остановку звука.
            /// </summary>
            /// <param name="sound">Звук.</param>
            /// <returns>Готовые действия.</returns>
            public static AbstractIntervalAction Pause(SoundPlayerSceneObject sound)
            {
                // Sends "pause" to a parent that defines it. Without such a parent, the sound is
                // stopped outright, since the direct path has no separate pause call.
                return new FuncIntervalAction(() =>
                {
                    if (sound == null)
                        return;

                    var sceneObject = GetParentWithRequiredState(sound, "pause");
                    if (sceneObject != null)
                    {
                        ActionPlans.Sounds.PostEvent(sceneObject, "pause");
                        return;
                    }

                    sound.Stop();
                }, once: true);
            }

            /// <summary>
            /// Инициализирует остановку звука.
            /// </summary>
            /// <param name="sound">Звук.</param>
            /// <returns>Готовые действия.</returns>
            public static AbstractIntervalAction FadeStop(SoundPlayerSceneObject sound)
            {
                return new FuncIntervalAction(() =>
                {
                    if (sound == null)
                        return;

                    var o = GetParentWithRequiredState(sound, "fade_out");
                    // Does not fade if the ancestor is currently in "stop_sound", and goes to the
                    // immediate Stop below instead.
                    if (o != null && GetCurrentState(o) != "stop_sound")
                    {
                        ActionPlans.Sounds.PostEvent(o, "fade_out");
                        return;
                    }

                    sound.Stop();
                }, once: true);
            }

            /// <summary>
            /// Возвращает действие для воспроизведения звука при мигании линий.
            /// </summary>
            /// <param name="engine">Движок барабанов.</param>
            /// <param name="animationData">Данные о линиях выигрыша.</param>
            /// <param name="animation">Название ститичной аниамции иконок.</param>
            /// <param name="blinkDuration">Период цикла мигания линии.</param>
            /// <param name="blinkIterations">Количество повторов мигания линии.</param>
            /// <param name="sounds">Модель звуков барабанов.</param>
            /// <param name="wildIcons">Коллекция иконок-джокеров.</param>
            /// <param name="wildEnumerator">Класс, расчитывающий координаты увеличенных иконок-джокеров.</param>
            /// <param name="viewReels">Коллекция индексов иконок для видового рендера.</param>
            /// <param name="wildActivator">Класс, обрабатывающий анимации иконок-джокеров.</param>
            /// <returns>Готовое действие</returns>
            public static AbstractIntervalAction StartLineSound(
            ReelEngine engine,
            AnimationLinesData animationData,
            string animation,
            float blinkDuration,
            int blinkIterations,
            IReelSoundModel sounds,
            List<int> wildIcons,
            IWildEnumerator wildEnumerator,
            List<List<int>> viewReels,
            IReelAnimationActivator wildActivator = null)
            {

                // Builds the sound track for the win presentation. Batch 0 plays the win sound
                // over the all-lines display, and each later batch plays one icon sound for that
                // batch's duration. The per-batch timing follows the same rules as
                // StartLineAnimations.
                var sequence = new List<AbstractIntervalAction>();

                // Stopping the spin start sound always comes first, so the result always contains
                // at least this step.
                sequence.Add(ActionPlans.Sounds.Stop(sounds.GetStartSpinSound()));
                // animationData must have at least one batch. Batch 0 is the combined display and
                // is used only if it has lines.
                if (animationData[0].LinesBatch.Count != 0)
                {
                    int duration = 0;
                    if (wildActivator != null && animationData[0].Wilds.Count > 0)
                    {
                        // Takes the first wild icon in the batch. Its cycle animation length, if
                        // positive, sets how long the win sound plays.
                        var wild = animationData[0].IconsBatch.FindAll(p => wildIcons.Contains(p.DrawableIndex)).FirstOrDefault();
                        if (wild != null)
                        {
                            duration = wildActivator.AnimationDuration(new ReelActivatorParameters(wild.Reel, wild.Line, wild.DrawableIndex, WildActivator.CycleAnimation));
                        }
                    }
                    sequence.Add(ActionPlans.Sounds.Play(sounds.GetWinSound()));
                    // Blink is built with a null renderer only to read its duration. The renderer
                    // is captured by the alpha lambda and never touched, because this action is
                    // not run.
                    sequence.Add(ActionPlans.Delay(duration > 0 ? duration : ActionPlans.Line.Blink(null, blinkDuration, blinkIterations).DurationInMilliseconds));
                    sequence.Add(ActionPlans.Sounds.Stop(sounds.GetWinSound()));
                }
                // Each later batch gets a play, wait and stop triple in order.
                for (int i = 1; i < animationData.Count; i++)
                {
                    int maxdruration = 0;
                    int iconToSound = -1;
                    foreach (var icon in animationData[i].IconsBatch)
                    {
                        if (icon.IsAnimated)
                        {
                            // Looks up the icon's drawable and measures the named static
                            // animation. The longest one found in the batch wins.
                            var drawable = engine.IconModel.Icon(0, icon.DrawableIndex, true);
                            AbstractIntervalAction animAction;
                            if (drawable != null && drawable.Actions.TryGetValue(animation, out animAction) && animAction.DurationInMilliseconds > maxdruration)
                            {
                                maxdruration = animAction.DurationInMilliseconds;
                            }

                            if (animationData[i].Wilds.Count > 0 && wildActivator != null)
                            {
                                int wildDrawable = -1;
                                // The loop leaves wildDrawable set to the last wild in the batch,
                                // or -1 if there is none.
                                foreach (var wildIcon in animationData[i].IconsBatch.Where(batchIcon => wildIcons.Any(wild => wild == batchIcon.DrawableIndex)))
                                {
                                    wildDrawable = wildIcon.DrawableIndex;
                                }
                                if (wildDrawable != -1)
                                {
                                    int wildIndex = wildEnumerator.GetIconIndex(wildDrawable, icon.Reel, icon.Line, viewReels);
                                    // When the batch has wilds, this assignment replaces the
                                    // running maximum with the wild cycle length, rather than
                                    // comparing against it.
                                    maxdruration = wildActivator.AnimationDuration(new ReelActivatorParameters(icon.Reel, icon.Line, wildIndex, WildActivator.CycleAnimation));
                                }
                            }

                            // The first animated icon that is not a wild chooses the sound. Icons
                            // after it still add to the duration.
                            if (iconToSound == -1 && !wildIcons.Any(wildIcon => wildIcon == icon.DrawableIndex))
                            {
                                iconToSound = icon.DrawableIndex;
                            }
                        }
                    }
                    // Falls back to the full blink length when no animation length was found, that
                    // is, when it is 0 or below.
                    maxdruration = (maxdruration > 0.0001f ? maxdruration : ActionPlans.Line.Blink(null, blinkDuration, blinkIterations).DurationInMilliseconds);

                    // If every animated icon was a wild or none was animated, the first icon of
                    // the batch supplies the sound.
                    if (iconToSound == -1 && animationData[i].IconsBatch != null && animationData[i].IconsBatch.Count > 0)
                    {
                        iconToSound = animationData[i].IconsBatch[0].DrawableIndex;
                    }

                    // For an empty batch iconToSound is still -1 here, and that value is passed to
                    // GetIconSound as is.
                    var sound = engine.IconModel.GetIconSound(iconToSound);

                    sequence.Add(ActionPlans.Sounds.Play(sound));
                    sequence.Add(ActionPlans.Delay(maxdruration));
                    sequence.Add(ActionPlans.Sounds.Stop(sound));
                }

                if (sequence.Count > 0)
                {
                    return new SequenceInterval(sequence);

                }
                else
                {
                    return new EmptyIntervalAction();
                }
             }
        }

        /// <summary>
        /// Visual steps for win lines: alpha blinking, icon animations, and filling and clearing
        /// the renderer's line list.
        /// </summary>
        public static class Line
        {
            /// <summary>
            /// Возвращает действие по мигание линий.
            /// </summary>
            /// <param name="renderer">Объект, вызывающий прорисовку линий.</param>
            /// <param name="blinkDuration">Период мигания линии.</param>
            /// <param name="iterations">Количество повторов мигания.</param>
            /// <returns></returns>
            public static AbstractIntervalAction Blink(IReelsLinesObject renderer, float blinkDuration, int iterations)
            {
                // Changes only the alpha of each line, keeping its colour. The list is read at
                // each change, so the blink affects whatever lines the renderer holds at that
                // moment.
                Action<byte> setAlpha = (alpha) =>
                {
                    foreach (var linePrim in renderer.DrawableLines)
                    {
                        var c = linePrim.Color;
                        linePrim.Color = new Color(c.R, c.G, c.B, alpha);
                    }
                };
                // Linear interpolation cast to byte, which truncates. For example, going 255 to 0
                // at amount 0.5 gives 255 - 127.5 = 127.5, which becomes 127.
                var change1 = new InterpolateIntervalAction<byte>().WithParameters(blinkDuration, 0, 255, (v1, v2, amount) => (byte)(v1 + (v2 - v1) * amount));
                change1.ValueChange += setAlpha;
                var change2 = new InterpolateIntervalAction<byte>().WithParameters(blinkDuration, 255, 0, (v1, v2, amount) => (byte)(v1 + (v2 - v1) * amount));
                change2.ValueChange += setAlpha;

                // One cycle fades out (change2, 255 to 0) and then back in (change1, 0 to 255).
                // The cycle repeats iterations times.
                return new RepeatInterval(new SequenceInterval(change2, change1), iterations);
            }

            /// <summary>
            /// Возвращает действие по запуску анимации на иконке.
            /// </summary>
            /// <param name="engine">Движок барабанов.</param>
            /// <param name="reelIndex">Индекс барабана.</param>
            /// <param name="lineIndex">Индекс строки.</param>
            /// <param name="animation">Название анимации.</param>
            /// <returns>Готовое действие.</returns>
            public static AbstractIntervalAction StartAnimationOnIcon(ReelEngine engine, int reelIndex, int lineIndex, string animation)
            {
                // The entity is looked up when the step runs, so it refers to the icon that is
                // actually resting at that cell after the reels stop.
                return new FuncIntervalAction(() =>
                {
                    var entity = engine.GetStopedEntity(reelIndex, lineIndex);
                    engine.StartAnimation(entity, animation);
                }, true);
            }

            /// <summary>
            /// Возвращает действие по остановке анимации на иконке.
            /// </summary>
            /// <param name="engine">Движок барабанов.</param>
            /// <param name="reelIndex">Индекс барабана.</param>
            /// <param name="lineIndex">Индекс строки.</param>
            /// <param name="animation">Название анимации.</param>
            /// <returns>Готовое действие.</returns>
            public static AbstractIntervalAction StopAnimationOnIcon(ReelEngine engine, int reelIndex, int lineIndex, string animation)
            {
                // Resolves the stopped entity at run time, just like StartAnimationOnIcon, so both
                // affect the same cell.
                return new FuncIntervalAction(() =>
                {
                    var entity = engine.GetStopedEntity(reelIndex, lineIndex);
                    engine.StopAnimation(entity, animation);
                }, true);
            }

            /// <summary>
            /// Возвращает действие по прорисовке линий.
            /// </summary>
            /// <param name="renderer">Объект для прорисовки линий.</param>
            /// <param name="lines">Линии для прорисовки.</param>
            /// <returns>Готовое действие.</returns>
            public static AbstractIntervalAction AddLinesToDraw(IReelsLinesObject renderer, List<ColoringLine> lines)
            {
                // Clears the list first, so each step shows only its own lines rather than adding
                // to the previous ones.
                return new SequenceInterval(ClearLines(renderer), new FuncIntervalAction(() => renderer.DrawableLines.AddRange(lines), true));
            }

            /// <summary>
            /// Возвращает дествие по очистке отрисовываемых линий.
            /// </summary>
            /// <param name="renderer">Объект прорисовки линий.</param>
            /// <returns>Готовое действие.</returns>
            public static AbstractIntervalAction ClearLines(IReelsLinesObject renderer)
            {
                // Restores alpha to 255 before removing the lines, so line objects added again
                // later do not keep a faded alpha left by an interrupted blink.
                return new FuncIntervalAction(() => 
                {
                    foreach (var linePrim in renderer.DrawableLines)
                    {
                        var c = linePrim.Color;
                        linePrim.Color = new Color(c.R, c.G, c.B, 255);
                    }
                    renderer.DrawableLines.Clear();
                }, true);
            }

            /// <summary>
            /// Возвращает действие по мигание линий и запуску анимаций иконок.
            /// </summary>
            /// <param name="engine">Движок барабанов.</param>
            /// <param name="renderer">Объект по прорисовке линий.</param>
            /// <param name="animationData">Данные о линиях.</param>
            /// <param name="animation">Анимация иконок.</param>
            /// <param name="blinkDuration">Период цикла мигания линии.</param>
            /// <param name="blinkIterations">Количество повторов мигания линии.</param>
            /// <param name="wildIcons">Коллекция иконок-джокеров.</param>
            /// <param name="wildEnumerator">Класс, расчитывающий координаты увеличенных иконок-джокеров.</param>
            /// <param name="viewReels">Коллекция индексов иконок для видового рендера.</param>
            /// <param name="wildActivator">Класс управляющий анимациями иконок-джокеров.</param>
            /// <returns>Готовое действие</returns>
            public static AbstractIntervalAction StartLineAnimations(
                ReelEngine engine,
                IReelsLinesObject renderer,
                AnimationLinesData animationData,
                string animation,
                float blinkDuration,
                int blinkIterations,
                List<int> wildIcons,
                IWildEnumerator wildEnumerator,
                List<List<int>> viewReels,
                IReelAnimationActivator wildActivator = null)
            {
                // Holds the length for the current step. It caps the blink when positive and is
                // reset for each later batch.
                float wildDuration = 0;
                // One blink instance is placed at every step. It acts on whichever lines
                // AddLinesToDraw has just put into the renderer.
                var blink = Blink(renderer, blinkDuration, blinkIterations);
                var sequence = new List<AbstractIntervalAction>();

                // Batch 0 draws all winning lines at once. Its lines are not cleared afterwards,
                // because the next AddLinesToDraw clears them anyway.
                if (animationData[0].LinesBatch.Count > 0)
                {
                    sequence.Add(AddLinesToDraw(renderer, animationData[0].LinesBatch));
                    if (wildActivator != null && animationData[0].Wilds.Count > 0)
                    {
                        var wild = animationData[0].IconsBatch.FindAll(p =>wildIcons.Contains(p.DrawableIndex)).FirstOrDefault();
                        if(wild != null)
                        {
                            wildDuration = wildActivator.AnimationDuration(new ReelActivatorParameters( wild.Reel, wild.Line, wild.DrawableIndex, WildActivator.CycleAnimation));
                        }
                        // Starts the cycle animation on every icon that lies in one of batch 0's
                        // wild reels, including icons that are not wilds.
                        sequence.Add(new FuncIntervalAction(() =>
                        {
                            for (int i = 0; i < animationData[0].Wilds.Count; i++)
                            {
                                int wildReel = animationData[0].Wilds[i];
                                foreach (var icon in animationData[0].IconsBatch.FindAll(p => p.Reel == wildReel))
                                {
                                    wildActivator.Start(new ReelActivatorParameters(icon.Reel, icon.Line, icon.DrawableIndex, WildActivator.CycleAnimation));
                                }
                            }
                        }, true));
                    }
                    // With a wild duration, the blink is wrapped in a TimedIntervalAction for that
                    // length. Otherwise the blink runs for its own repeat count.
                    sequence.Add(wildDuration > 0 ? new TimedIntervalAction(blink, wildDuration) : blink);
                }
                for (int i = 1; i < animationData.Count; i++)
                {
                    wildDuration = 0;
                    // Both sets are built from the icon batches. After the first ExceptWith, prev
                    // holds only the icons of the previous batch that are absent from this one.
                    var prev = new HashSet<IconIndex>(animationData[i - 1].IconsBatch);
                    var curr = new HashSet<IconIndex>(animationData[i].IconsBatch);
                    prev.ExceptWith(curr);
                    curr.ExceptWith(prev);

                    // Stops the wild cycle animation on wilds that belonged to the previous line
                    // but not to this one. The enumerator gives the wild's drawable index and the
                    // position for the stop.
                    foreach (var icon in prev)
                    {
                        var drawable = icon.DrawableIndex;
                        if (wildActivator != null && wildIcons.Contains(drawable))
                        {
                            int reel = icon.Reel;
                            var line = icon.Line;
                            int wildIndex = wildEnumerator.GetIconIndex(icon.DrawableIndex, reel, line, viewReels);
                            int wildPosition = wildEnumerator.GetIconPosition(icon.DrawableIndex, reel, line, viewReels);
                            sequence.Add(new FuncIntervalAction(() => wildActivator.Stop(new ReelActivatorParameters(reel, wildPosition, wildIndex, WildActivator.CycleAnimation)), true));
                        }
                    }

                    // Starts the cycle animation on each wild icon left in curr, using the
                    // position and index computed by the enumerator.
                    foreach (var icon in curr)
                    {
                        var drawable = icon.DrawableIndex;
                        if (wildActivator != null && wildIcons.Contains(drawable))
                        {
                            int reel = icon.Reel;
                            var line = icon.Line;
                            int wildIndex = wildEnumerator.GetIconIndex(icon.DrawableIndex, reel, line, viewReels);
                            int wildPosition = wildEnumerator.GetIconPosition(icon.DrawableIndex, reel, line, viewReels);
                            sequence.Add(new FuncIntervalAction(() => wildActivator.Start(new ReelActivatorParameters(reel, wildPosition, wildIndex, WildActivator.CycleAnimation)), true));
                        }
                    }
                    foreach (var icon in animationData[i].IconsBatch)
                    {
                        if (icon.IsAnimated)
                        {
                            var drawable = engine.IconModel.Icon(0, icon.DrawableIndex, true);
                            AbstractIntervalAction animAction;
                            // Keeps the longest named animation among the animated icons. The
                            // measured animation is the one passed in, while the one started below
                            // is "repeated".
                            if (drawable != null && drawable.Actions.TryGetValue(animation, out animAction) && animAction.DurationInMilliseconds > wildDuration)
                            {
                                wildDuration = animAction.DurationInMilliseconds;
                            }

                            if (animationData[i].Wilds.Count > 0 && wildActivator != null)
                            {
                                var wild = animationData[i].IconsBatch.FindAll(p => wildIcons.Contains(p.DrawableIndex)).FirstOrDefault();
                                if (wild != null)
                                {
                                    // The wild cycle length then replaces the running value,
                                    // measured on this icon's reel with the wild's line and
                                    // drawable.
                                    wildDuration = wildActivator.AnimationDuration(new ReelActivatorParameters(icon.Reel, wild.Line, wild.DrawableIndex, WildActivator.CycleAnimation));
                                }
                            }
                            sequence.Add(StartAnimationOnIcon(engine, icon.Reel, icon.Line, "repeated"));
                        }
                        else if (wildActivator != null)
                        {
                            // For an icon that is not animated, the wild activator's cycle length
                            // for that icon becomes the step length, replacing any earlier value.
                            wildDuration = wildActivator.AnimationDuration(new ReelActivatorParameters(icon.Reel, icon.Line, icon.DrawableIndex, WildActivator.CycleAnimation));
                        }
                    }
                    // The line order of each step is: draw, blink, stop icon animations, clear.
                    // The blink therefore runs only while this batch's lines are shown.
                    sequence.Add(AddLinesToDraw(renderer, animationData[i].LinesBatch));
                    sequence.Add(wildDuration > 0 ? new TimedIntervalAction(blink, wildDuration) : blink);
                    // Stops "repeated" on every icon of the batch, including icons that were not
                    // animated and never had it started.
                    foreach (var icon in animationData[i].IconsBatch)
                    {
                        sequence.Add(StopAnimationOnIcon(engine, icon.Reel, icon.Line, "repeated"));
                    }
                    // Restores full alpha and empties the renderer before the next batch, so the
                    // next AddLinesToDraw starts from opaque lines.
                    sequence.Add(ClearLines(renderer));
                }

                if (sequence.Count > 0)
                {
                    return new SequenceInterval(sequence);

                }
                else
                {
                    return new EmptyIntervalAction();
                }
            }
        }
    }
}
