/*
 * Runs the pre-bonus sequence for this slot. After the base bonus animation it hides the room
 * selector and moves reels so the key bonus icon lands on row 2. It then plays a timed light show
 * over the winning bonus icons while a bonus-start request goes to the server. The server call, a
 * minimum-duration gate, the light show and a closing track run side by side in one parallel
 * action. They hand off through gate actions whose long durations are cut to 1 ms and ended once
 * their condition is met. The server result, held in a shared local, picks the closing boss
 * animation and is written back into the spin response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.LobbyScreen;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using Entity = Evtero.Entities.Entity;
using SoundPlayerSceneObject = Evtero.Scene.V2.SoundPlayerSceneObject;


namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
    internal class SterlingRoseBonusAnimationComponent : BonusAnimationComponent
    {
        private readonly CommandFactory _commandFactory;
        private readonly global::SOLMETOR.Slots.Core.BonusGameExecutableApi _api;
        private readonly AppEventAggregator _appEventAggregator;
        private List<int> _bonusIconsRandomExcept;
        private List<int> _bonusValuesRandomExcept;

        public SterlingRoseBonusAnimationComponent(
            MachinesEventAggregator eventAggregator,
            StartBonusGameComponent startBonusGameComponent,
            global::SOLMETOR.Slots.Core.BonusGameExecutableApi api,
            CommandFactory commandFactory,
            AppEventAggregator appEventAggregator)
            : base(eventAggregator, startBonusGameComponent)
        {
            _api = api;
            _commandFactory = commandFactory;
            _appEventAggregator = appEventAggregator;
        }

        /// <summary>
        /// Once a recovered bonus finishes its move into the bonus state, the bonus background
        /// music starts looping, the same sound the pre-bonus sequence starts at its end.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            GameEnvironment.GameStateMachine.BonusRecoveryToBonus.Finished += () =>
            {
                var bonusLoop = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BonusLoop");
                bonusLoop.Loop = true; // BonusLoop
                bonusLoop.Play();
            };
        }

        /// <summary>
        /// Builds one sequence: the base animation, the room selector hidden, an optional reel
        /// correction, then the pre-bonus show for the first bonus win line.
        /// </summary>
        protected override AbstractIntervalAction CreateBonusAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
        {
            var list = new List<AbstractIntervalAction> { base.CreateBonusAnimation(apb, response) };
            list.Add(new FuncIntervalAction(() =>
            {
                GameEnvironment.RoomSelector.Visible = false;
            }, true));

            var reelsDirections = response.ViewReels;
            var correction = new int[reelsDirections.Count];
            var hasCorrections = false;
            // For each reel, computes the offset that moves Params.BonusIcons[2] onto row 2: found
            // at row 0 gives +2, found at row 3 gives -1, absent gives 0. The flag is set whenever
            // the icon is found, even when its offset is 0.
            for (int i = 0; i < reelsDirections.Count; i++)
            {
                var indexOf = reelsDirections[i].IndexOf(Params.BonusIcons[2]);
                var correct = 0;
                if (indexOf >= 0)
                {
                    correct = 2 - indexOf;
                    hasCorrections = true;
                }
                correction[i] = correct;
            }
            if (hasCorrections)
            {
                list.Add(ReelsCorrectionAnimation(correction, response));
            }

            // Only the first line flagged IsBonus is used; its IconsIndexes are flat reel-and-row
            // indexes that PreBonusAnimation decodes.
            var bonusWinLine = response.WinLines.Cast<ClassicLine>().ToList().FirstOrDefault(line => line.IsBonus);
            list.Add(PreBonusAnimation(bonusWinLine.IconsIndexes, response));
            return new SequenceInterval(list);
        }

        /// <summary>
        /// Moves each reel by its offset at one eighth of the regular spin speed, holds the
        /// sequence until the engine reports the custom move done, then pauses 500 ms.
        /// </summary>
        private AbstractIntervalAction ReelsCorrectionAnimation(int[] reelsDirections, SpinResponseEx response)
        {
            var engine = GameEnvironment.ReelEngine as SterlingRoseReelEngine;
            var config = GetRegularSpinConfig();

            var delayAction = new EmptyIntervalAction(500);
            // This gate is effectively open-ended: the completion handler cuts its duration to 1
            // ms and ends it, or that happens at once when no reel has to move.
            var waitAction = new EmptyIntervalAction(1000000);

            var startAction = new FuncIntervalAction(() =>
            {
                Action moveComplete = null;
                // The handler removes itself on its first call, so later CustomMoveComplete events
                // no longer reach the finished gate.
                moveComplete = () =>
                {
                    engine.CustomMoveComplete -= moveComplete;
                    waitAction.DurationInMilliseconds = 1;
                    waitAction.End();
                };
                var emptyMove = true;
                engine.CustomMoveComplete += moveComplete;

                for (int i = 0; i < engine.ReelConfig.ReelCount; i++)
                {
                    if (reelsDirections[i] != 0)
                    {
                        emptyMove = false;
                        engine.StartCustomMove(i, reelsDirections[i], new Vector2D(0, config.SpinSpeed / 8f));
                    }
                }

                if (emptyMove)
                {
                    waitAction.DurationInMilliseconds = 1;
                    waitAction.End();
                }
            }, true);

            return new SequenceInterval(startAction, waitAction, delayAction);
        }

        /// <summary>
        /// Returns four parallel tracks. The first sends the server request. The second is a start
        /// gate that waits at least 4000 ms and for the response before it stops the repeating
        /// light show. The third is the main track with intro sound, dimming and the light show.
        /// The fourth is an end track that waits for the show to stop, pauses 200 ms, plays the
        /// boss animation, then undims and swaps the intro for loop music. The closures share
        /// requestResult, steps and delay.
        /// </summary>
        private AbstractIntervalAction PreBonusAnimation(List<int> bonusIndexes, SpinResponseEx response)
        {
            var startDelay = 4000;
            var delayChangeFreq = 2;
            var delayChangeValue = 150;
            var delayMin = 200;

            // Sets the pause after each light-show step: it starts at 600 ms and drops by 150 ms
            // after every second step, down to 200, giving 600, 600, 450, 450, 300, 300, then 200
            // from then on.
            var delay = 600;

            var middleReel = 2;

            CommonResponse requestResult = null;
            var reelConfig = GameEnvironment.ReelEngine.ReelConfig;

            // fill action container
            var allAnimationsActions = new List<AbstractIntervalAction>();

            var soundIntro = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BonusIntro");
            var soundLoop = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BonusLoop");
            var soundHit = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("BonusHit");
            // Non-repeating random pickers: one over the bonus icon positions and one over the
            // five bonus_N animation variants.
            var bonusIndexRandom = new CycleRandom<int>(bonusIndexes);
            var bonusValuesRandom = new CycleRandom<int>(new List<int> { 1, 2, 3, 4, 5 });
            var soundHitPlay = new FuncIntervalAction(() =>
            {
                // Stopping first makes the hit sound restart on each step, even while the previous
                // hit is still playing.
                soundHit.Stop();
                soundHit.Play();
            }, true);

            int steps = 0;

            var phaseStart = new FuncIntervalAction(() =>
            {
                soundIntro.Play();
            }, true);
            var phaseEnd = new FuncIntervalAction(() =>
            {
                soundIntro.Stop();
            }, true);
            var loopStart = new FuncIntervalAction(() =>
            {
                soundLoop.Loop = true;
                soundLoop.Play();
            }, true);

            var dimmingOn = new FuncIntervalAction(() =>
            {
                SceneObjectExtensions.PostStateMachineEvent(GameEnvironment.RootScene.FindById<Evtero.Scene.V2.SceneObject>("Dimmed"), "on");
            }, true);
            var dimmingOff = new FuncIntervalAction(() =>
            {
                SceneObjectExtensions.PostStateMachineEvent(GameEnvironment.RootScene.FindById<Evtero.Scene.V2.SceneObject>("Dimmed"), "off");
            }, true);

            // create random reels animations plan
            var lightShowStepAction = new LazyAction(() =>
            {
                var container = new List<AbstractIntervalAction>();
                // Each pick is a flat index decoded as reel = index % ReelCount and row = index /
                // ReelCount; with 5 reels, 12 gives reel 2, row 2.
                var next = bonusIndexRandom.GetNext();
                var reelIndex = next % reelConfig.ReelCount;
                var level = next / reelConfig.ReelCount;
                // choose one icon
                var animationName = "bonus_" + bonusValuesRandom.GetNext();
                container.Add(new FuncIntervalAction(() =>
                {
                    GameEnvironment.ReelEngine.StopAllAnimations();
                }, true));
                container.Add(soundHitPlay);
                container.Add(ActionPlans.Line.StartAnimationOnIcon(GameEnvironment.ReelEngine, reelIndex, level, animationName));
                container.Add(new EmptyIntervalAction(delay));
                // steps and delay live outside the lambda, so the countdown carries over from one
                // step to the next.
                steps++;
                if (steps % delayChangeFreq == 0)
                {
                    delay -= delayChangeValue;
                    if (delay < delayMin)
                        delay = delayMin;
                }
                return new SequenceInterval(container);
            });

            // create waiting response animation
            var waitBossAction = new LazyAction(() =>
            {
                var container = new List<AbstractIntervalAction>();
                container.Add(new EmptyIntervalAction()); // do nothing
                // Without a server result only the empty action runs, and the end track goes
                // straight on to undimming.
                if (requestResult != null)
                {
                    var animationName = "bonus_" + requestResult.bonusMaxLevel + "_anim";
                    // The boss animation is named from the server's bonusMaxLevel, and its length
                    // comes from the icon model so that the following pause matches it.
                    var bossAnimationDuration = GameEnvironment.ReelEngine.IconModel.Icon(1, Params.BonusIcons[2], true).Actions[animationName].DurationInMilliseconds;
                    // Gets the row of the first bonus index on the middle reel, where the boss
                    // animation plays.
                    var level = bonusIndexes.First(index => (index % reelConfig.ReelCount) == middleReel) / reelConfig.ReelCount;
                    // If the last highlight was on the middle reel, one more step runs first.
                    // CycleRandom does not return the same index twice in a row.
                    if (bonusIndexRandom.LastObject % reelConfig.ReelCount == middleReel)
                    {
                        container.Add(lightShowStepAction);
                    }
                    container.Add(new FuncIntervalAction(() =>
                    {
                        GameEnvironment.ReelEngine.StopAllAnimations();
                    }, true));
                    container.Add(ActionPlans.Line.StartAnimationOnIcon(GameEnvironment.ReelEngine, middleReel, level, animationName));
                    container.Add(new EmptyIntervalAction(bossAnimationDuration));
                }
                return new SequenceInterval(container);
            });

            var repeatAction = new RepeatInterval(lightShowStepAction);

            // Only bonusAnimationAction opens this gate; it holds the end track until the light
            // show has been told to stop.
            var waitRepeatEndAction = new EmptyIntervalAction(1000000);

            var waitAction = new EmptyIntervalAction(startDelay);
            var waitResponseAction = new EmptyIntervalAction(1000000);
            // Stops the repeating light show and releases the end track; it runs only after the
            // start delay and the response gate.
            var bonusAnimationAction = new FuncIntervalAction(delegate
            {
                repeatAction.End();
                waitRepeatEndAction.DurationInMilliseconds = 1;
                waitRepeatEndAction.End();
            }, true);

            var startAction = new SequenceInterval(waitAction, waitResponseAction, bonusAnimationAction);
            var endAction = new SequenceInterval(waitRepeatEndAction, new EmptyIntervalAction(delayMin), waitBossAction,
                                                 dimmingOff, phaseEnd, loopStart);

            allAnimationsActions.Add(phaseStart);
            allAnimationsActions.Add(dimmingOn);
            allAnimationsActions.Add(repeatAction);

            var mainAction = new SequenceInterval(allAnimationsActions);

            // Sends the bonus start request. On success it stores the minigame id and the chosen
            // room in the spin response and opens the response gate. On null it ends the main
            // track and returns to the lobby, logging any exception from that command, and the
            // response gate is not opened.
            var formFieldAsync = new FuncIntervalAction(async delegate
            {
                requestResult = await _api.Start(GameId, false, 0, ViewContext, StopToken);
                if (requestResult != null)
                {
                    response.MinigameId = requestResult.bonusUniqueId;
                    response.BonusChoosenRoom = requestResult.bonusMaxLevel;

                    waitResponseAction.DurationInMilliseconds = 1;
                    waitResponseAction.End();
                }
                else
                {
                    mainAction.End();
                    try
                    {
                        _commandFactory.Get<BackToLobbyCommand>().Execute();
                    }
                    catch (Exception x)
                    {
                        ControllerBase.Log.Error(
                            "BonusGameControllerBase.HandleException(...) -> BackToLobbyCommand.Execute()", x);
                    }
                }
            }, true);

            return new ParallelInterval(formFieldAsync, startAction, mainAction, endAction);
        }
    }


    /// <summary>
    /// Returns random items from a list with no repeats until every index has been used once. Then
    /// a new cycle begins, and the pick that ended the last cycle is excluded from the first pick
    /// of the next.
    /// </summary>
    internal class CycleRandom<T>
    {
        private List<T> _objectsContainer;
        private List<int> _randomExcepts;
        private Random _random;

        private T _lastObject;
        /// <summary>
        /// Holds the item returned by the latest GetNext; it is default(T) before the first call.
        /// </summary>
        public T LastObject
        {
            get
            {
                return _lastObject;
            }
        }


        public CycleRandom(List<T> objectsContainer)
        {
            _objectsContainer = objectsContainer;
            _randomExcepts = new List<int>();
            _random = new Random();
        }

        public void ResetCycle()
        {
            _randomExcepts.Clear();
        }

        /// <summary>
        /// Draws random indexes until one not yet used in this cycle comes up. When all but one
        /// index are used, the list is cleared and only the new pick is re-added. With items A, B,
        /// C: after A and B the draw can only give C, the list resets to {C}, and the next call
        /// returns A or B.
        /// </summary>
        public T GetNext()
        {
            int nextIndex;
            while (true)
            {
                nextIndex = _random.Next(_objectsContainer.Count);
                if (!_randomExcepts.Contains(nextIndex))
                {
                    break;
                }
            }
            if (_randomExcepts.Count ==
                _objectsContainer.Count - 1)
            {
                _randomExcepts.Clear();
            }
            _randomExcepts.Add(nextIndex);
            _lastObject = _objectsContainer[nextIndex];
            return _lastObject;
        }
    }
}
