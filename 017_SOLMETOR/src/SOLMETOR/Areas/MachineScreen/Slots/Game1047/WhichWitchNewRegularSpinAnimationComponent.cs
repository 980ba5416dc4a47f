/*
 * After the reels stop, plays an extra animation on the scatter icons ("witches") that lie on
 * winning lines. For about four seconds, one random witch at a time is redrawn with a value drawn
 * from a small set chosen by which reels the witches are on, while the others show drawable 10.
 * The redraws speed up as the steps progress. At the end every witch is set back to its value from
 * the response. The animation is attached both to the normal stop path and to the immediate-stop
 * transition, and the bottom and side panels are disabled around it. CycleRandom supplies the
 * random picks without immediate repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Entities;
using Evtero.Ext;
using Evtero.Models;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.BaseGame.StateMachine.Transitions;
using ReelsEngine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1047
{
    /// <summary>
    /// Picks random elements so that, within a cycle, indexes already picked are skipped. The list
    /// must not be empty, since GetNext indexes into it unconditionally.
    /// </summary>
    internal class CycleRandom<T>
    {
        private List<T> _objectsContainer;
        private List<int> _randomExcepts;
        private Random _random;
        private T _lastObject;

        public T LastObject
        {
            get { return _lastObject; }
        }

        /// <summary>
        /// With repeatCount above 1, the given list is extended in place, so callers pass a list
        /// they own, such as a fresh ToList copy.
        /// </summary>
        public CycleRandom(List<T> objectsContainer, int repeatCount = 1)
        {
            _objectsContainer = objectsContainer;
            for (int i = 1; i < repeatCount; i++)
            {
                _objectsContainer.AddRange(objectsContainer);   
            }
            _randomExcepts = new List<int>();
            _random = new Random();
        }

        public void ResetCycle()
        {
            _randomExcepts.Clear();
        }

        /// <summary>
        /// The excluded-index list is cleared once it holds all but one index, before the new pick
        /// is added. This keeps at least one index free, so the retry loop always ends. With three
        /// items a, b, c the picks run a, b, c, then anything but c. For a list with more than one
        /// item, the same index is never returned twice in a row.
        /// </summary>
        public T GetNext()
        {
            int randIndex;

            do
            {
                randIndex = _random.Next(_objectsContainer.Count);
            }
            while (_randomExcepts.Contains(randIndex) && _objectsContainer.Count > 1);

            if (_randomExcepts.Count >= _objectsContainer.Count - 1)
            {
                _randomExcepts.Clear();
            }

            _randomExcepts.Add(randIndex);

            _lastObject = _objectsContainer[randIndex];
            return _lastObject;
        }
    }

    class WhichWitchNewRegularSpinAnimationComponent : RegularSpinAnimationComponent
    {
        /// <summary>
        /// This is the sound scene object played each time a witch is redrawn. It is resolved in
        /// OnInitialize, which must run before any generated animation executes.
        /// </summary>
        private SoundPlayerSceneObject _whichSound;
        private readonly ClassicBottomPanelComponent _bottomPanelComponent;

        public WhichWitchNewRegularSpinAnimationComponent(MachinesEventAggregator eventAggregator, BetManager betManager, ClassicBottomPanelComponent bottomPanelComponent)
            : base(eventAggregator, betManager)
        {
            _bottomPanelComponent = bottomPanelComponent;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            _whichSound = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>("WhichSound");

            
            // When the player stops the reels immediately, the same witch animation still plays.
            // It is added lazily and only starts after the slot has fully stopped.
            GameEnvironment.GameStateMachine.ImmediatelyStopToStop.SetLazyAnimation(r => new SequenceInterval(ActionPlans.Spin.WaitForSlotStop(GameEnvironment.ReelEngine), GenerateWhichAnimation(r)));
        }

        protected override AbstractIntervalAction CreateStopAnimation(BaseActionPlanBuilder apb, SpinResponseEx response)
        {
            // On a normal stop, the witch animation runs after the base stop animation has
            // finished.
            return new SequenceInterval(base.CreateStopAnimation(apb, response), GenerateWhichAnimation(response));
        }

        private AbstractIntervalAction GenerateWhichAnimation(SpinResponseEx response)
        {
            var animations = new List<AbstractIntervalAction>();

            var winLines = response.WinLines;

            var reelConfig = GameEnvironment.ReelConfig;
            var engine = GameEnvironment.ReelEngine;
            var witchesPositions = new HashSet<int>();
            var multipliers = new HashSet<int>();
            bool isAllScatter = false;
            // All-scatter lines are skipped for witch collection. If such a line covers every
            // reel, the whole animation is cancelled. Witches on mixed lines are collected by flat
            // index.
            foreach (var line in winLines)
            {
                var isAllScatterTemp = line.IconsIndexes.All(icon => Params.ScatterIcons.Contains(response.ViewReels[icon % reelConfig.ReelCount][icon / reelConfig.ReelCount]));
                if (isAllScatterTemp)
                {
                    if (line.IconsIndexes.Count == Params.Reels)
                        isAllScatter = true;
                    continue;
                }
                
                foreach (var index in line.IconsIndexes)
                {
                    var reel = index % reelConfig.ReelCount;
                    var icon = index / reelConfig.ReelCount;
                    var iconIndex = response.ViewReels[reel][icon];

                    // Reels 0 and 2 contribute value 1, and reel 1 contributes 1 and 2. Witches on
                    // other reels are collected but add no value.
                    if (Params.ScatterIcons.Contains(iconIndex))
                    {
                        witchesPositions.Add(index);
                        if (reel == 0 || reel == 2)
                        {
                            multipliers.Add(1);
                        }
                        if (reel == 1)
                        {
                            multipliers.Add(1);
                            multipliers.Add(2);
                        }    
                    }
                    
                }    
            }

            // A single value is padded with 0 so the cycle has two values to alternate between.
            // For example, witches only on reels 0 and 2 give {1} and then {0, 1}.
            if (multipliers.Count == 1)
            {
                multipliers.Add(0);
            }

            // The animation is skipped when there are no witches, when a full all-scatter line
            // won, or when no witch sat on reels 0 to 2.
            if (witchesPositions.IsNullOrEmpty() || isAllScatter || multipliers.Count == 0)
            {
                return new EmptyIntervalAction();
            }

            var whichesRandom = new CycleRandom<int>(witchesPositions.ToList(),1);
            // When more than one witch takes part, the value list is built with repeatCount 10
            // rather than 1.
            var multipliersRandom = new CycleRandom<int>(multipliers.ToList(),witchesPositions.Count > 1 ? 10 : 1);

            // Each step waits durationInMilliseconds, and the wait drops by 150 ms every second
            // step but never below 100 ms. The waits run 600, 600, 450, 450, 300, 300, 150, 150,
            // then ten steps of 100. That is 18 steps that add up to exactly 4000 ms, after an
            // opening 400 ms pause.
            var duration = 4000;
            var increaseSpeedPerSteps = 2;
            var decreaseSteps = 150;
            var minDurationStep = 100;
            var durationInMilliseconds = 600;

            var stepIndex = 0;
            
            animations.Add(new EmptyIntervalAction(400));
            while (duration > 0)
            {
                // The random witch and value are drawn when the action runs, not when the plan is
                // built. Every step therefore gets a fresh pick.
                animations.Add(new FuncIntervalAction(() =>
                    {
                        var randomWhich = whichesRandom.GetNext();
                        var randomMultiplier = multipliersRandom.GetNext();
                        foreach (var position in witchesPositions)
                        {
                            var reel = position % reelConfig.ReelCount;
                            var icon = position / reelConfig.ReelCount;
                            
                            var entity = engine.GetStopedEntity(reel, icon);
                            // A position with no stopped entity is skipped, both here and in the
                            // final restore.
                            if (entity == null)
                            {
                                continue;
                            }

                            if (position == randomWhich)
                            {
                                var index = engine.EntitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
                                entity.Set(index, randomMultiplier);
                                _whichSound.Stop();
                                _whichSound.Play();
                            }
                            else
                            {
                                var index = engine.EntitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
                                entity.Set(index, 10);
                            }
                        }
                    }));
                animations.Add(new EmptyIntervalAction(durationInMilliseconds));
                duration -= durationInMilliseconds;

                stepIndex++;

                if (stepIndex%increaseSpeedPerSteps == 0)
                {
                    durationInMilliseconds -= decreaseSteps;
                    if (durationInMilliseconds < minDurationStep)
                    {
                        durationInMilliseconds = minDurationStep;
                    }
                }
            }

            // The final step writes back each witch's view value from the response, playing the
            // sound once for every position it restores.
            animations.Add(new FuncIntervalAction(() =>
                {
                    foreach (var position in witchesPositions)
                    {
                        var reel = position % reelConfig.ReelCount;
                        var icon = position / reelConfig.ReelCount;

                        var oldIndex = response.ViewReels[reel][icon];

                        var entity = engine.GetStopedEntity(reel, icon);
                        if (entity == null)
                        {
                            continue;
                        }

                        var index = engine.EntitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
                        entity.Set(index, oldIndex);
                        _whichSound.Stop();
                        _whichSound.Play();
                    }
                }));

            animations.Add(new EmptyIntervalAction(1000));
            animations.Add(new FuncIntervalAction(()=>_whichSound.Stop()));
            // SpinBtn_DisStop, MaxBetBtn_Dis and the disable events run before the animation.
            // Afterwards only the bonus bottom panel and the right-side panel are enabled again,
            // through the event aggregator.
            return new SequenceInterval(new FuncIntervalAction(() =>
                {
                    _bottomPanelComponent.BottomPanel.SpinBtn_DisStop();
                    _bottomPanelComponent.BottomPanel.MaxBetBtn_Dis();
                    _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
                    _eventAggregator.DisableRightSidePanel.OnNext(Unit.Nothing);
                }),
                                        new SequenceInterval(animations),
                                        new FuncIntervalAction(() =>
                                            {
                                                _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
                                                _eventAggregator.EnableRightSidePanel.OnNext(false);
                                            }));
        }
    }
}
