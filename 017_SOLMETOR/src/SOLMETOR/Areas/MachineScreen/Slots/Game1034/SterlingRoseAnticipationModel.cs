/*
 * Turns a spin result into one timed sequence that stops the reels in order. For each reel it
 * queues a delay, the stop command and a wait, then checks every anticipation condition against
 * the reels so far and queues stop sounds, anticipator sounds and, where acceleration applies, a
 * velocity change on the next reel. Two fields are shared with the queued lambdas, which read them
 * only when they run. _anticipMode picks slow or fast acceleration and alternates.
 * _wasImmediatelyStop, set by the Stop event, keeps later cues from playing sounds after a player
 * stop. Both are reset each time a plan is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Entities;
using Evtero.Scene.V2;
using AudioPlayers = Evtero.AudioPlayers;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.Components;
using BRITEVEX.Machines;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
    class SterlingRoseAnticipationModel : ClassicAnticipationModel
    {
        /// <summary>
        /// Static, so every instance shares it; it only picks the first acceleration mode of each
        /// spin.
        /// </summary>
        private static readonly Random Random = new Random();
        /// <summary>
        /// -1 means no mode chosen yet this spin, 0 means slow and 1 means fast.
        /// </summary>
        private int _anticipMode = 0;
        private readonly ReelEngine _engine;

        public SterlingRoseAnticipationModel(ReelEngine engine, IReelStateProvider reelStateProvider, IClassicAnticipationConfig anticipationConfig,
                                             MachinesEventAggregator machinesEventAggregator, bool isGameWithGaps)
            : base(engine, reelStateProvider, anticipationConfig, isGameWithGaps)
        {
            _engine = engine;
            // The flag stays set until the next plan build clears it, so every cue that runs after
            // a Stop skips its sounds.
            machinesEventAggregator.Stop.WeakSubscribe(this, (model, unit) =>
                {
                    _wasImmediatelyStop = true;
                });
        }

        public override AbstractIntervalAction BuildAnticipatedSpinStopPlan(List<List<int>> viewReels, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            _anticipMode = -1;
            _wasImmediatelyStop = false;

            // Clears condition state left from the last spin before CheckCondition runs reel by
            // reel below.
            foreach (ClassicAnticipationData anticipationData in _anticipationConfig)
            {
                anticipationData.Reset();
            }

            var actions = new List<AbstractIntervalAction>();

            bool wasAcceleratedPrev = false;
            for (var reel = 0; reel < viewReels.Count; reel++)
            {
                // Per-iteration copy, since C# for-loop variables are shared by every closure that
                // captures them.
                int currReel = reel;
                AbstractIntervalAction stopDelay = Delay(GetSpinDelay(currReel, wasAcceleratedPrev, spinConfig));
                actions.Add(stopDelay);
                actions.Add(ReelStopAction(currReel, viewReels[currReel]));
                actions.Add(WaitForReelStop(_engine, reel));
                bool wasAnticipated = false;
                wasAcceleratedPrev = false;

                List<AbstractIntervalAction> acceleratedActions = new List<AbstractIntervalAction>();

                foreach (ClassicAnticipationData anticipData in _anticipationConfig)
                {
                    anticipData.CheckCondition(currReel, GetCorrectReels(viewReels));

                    if (anticipData.IsAnticipation)
                    {
                        wasAnticipated = true;
                        // Each queued operation gets its own copy, because the shared object is
                        // checked again on later reels and reset on the next spin.
                        ClassicAnticipationData data = CopyAnticipationData(anticipData);
                        acceleratedActions.Add(AnticipationOperation(currReel, GetCorrectReels(viewReels), data, spinConfig, soundModel));
                    }

                    if (anticipData.IsAcceleration)
                    {
                        wasAcceleratedPrev = true;
                        ClassicAnticipationData data = CopyAnticipationData(anticipData);
                        acceleratedActions.Add(AccelerationOperation(currReel, GetCorrectReels(viewReels), data, spinConfig, soundModel));
                    }
                }

                // Fallback cues apply only when no condition fired. A reel with several
                // anticipations plays the stop sound once per anticipation, because each
                // AnticipationOperation includes it.
                if (!wasAnticipated)
                {
                    actions.Add(DefaultAnticipateOperation(currReel, spinConfig, soundModel));
                }
                if (!wasAcceleratedPrev)
                {
                    actions.Add(DefaultAccelerateOperation(currReel, spinConfig, soundModel));
                }
                // The triggered operations run after the defaults, once this reel has stopped.
                actions.AddRange(acceleratedActions);
            }

            actions.Add(WaitForSlotStop(_engine));

            return new SequenceInterval(actions);
        }

        /// <summary>
        /// Puts the spin sound back to full volume and stops the acceleration sound, but only if
        /// that sound is playing or ready to play and both sounds exist.
        /// </summary>
        protected override AbstractIntervalAction DefaultAccelerateOperation(int reel, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            return new FuncIntervalAction(() =>
                {                    
                    SoundPlayerSceneObject reelSound = soundModel.GetReelAccelerationSound();
                    SoundPlayerSceneObject backSound = soundModel.GetStartSpinSound();
                    if( reelSound != null && backSound != null )
                    {
                        if( reelSound.Player.State == AudioPlayers.PlayerState.Play || reelSound.Player.State == AudioPlayers.PlayerState.PlayReady )
                        {
                            backSound.Player.Volume = 1f;
                            reelSound.Stop();
                        }
                    }
                });
        }

        protected override AbstractIntervalAction AnticipationOperation(int reel, List<List<int>> viewReels, ClassicAnticipationData anticipData, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            var operations = new List<AbstractIntervalAction>
            {
                DefaultAnticipateOperation(reel, spinConfig, soundModel)
            };

            // The anticipator sound is added only when the reel just stopped shows one of this
            // condition's icons.
            if (viewReels[reel].Any(icon => anticipData.Icons.Contains(icon)))
            {
                operations.Add(new FuncIntervalAction(() =>
                {
                    // The sound index is the reel's position in anticipData.Reels. With Reels {2,
                    // 3, 4}, reel 3 gives 1, and an unlisted reel gives -1.
                    SoundPlayerSceneObject sound = soundModel.GetAnticipatorSound(anticipData.Reels.ToList().IndexOf(reel), anticipData.IconType);
                    if (sound != null && !_wasImmediatelyStop)
                    {
                        sound.Stop();
                        sound.Play();
                    }
                }));
            }

            return new SequenceInterval(operations);
        }

        protected override AbstractIntervalAction AccelerationOperation(int reel, List<List<int>> viewReels, ClassicAnticipationData anticipData, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            List<AbstractIntervalAction> actions  = new List<AbstractIntervalAction>();
            // The first acceleration in a spin picks its mode at random, because Next(2) returns 0
            // or 1.
            if (_anticipMode < 0)
            {
                _anticipMode = Random.Next(2);
            }
            SoundPlayerSceneObject backSound = soundModel.GetStartSpinSound();
            SoundPlayerSceneObject accelerateSound = soundModel.GetReelAccelerationSound();

            actions.Add(new FuncIntervalAction(() =>
            {
                // Before the last reel, the spin sound is lowered to 0.8 and the acceleration
                // sound restarted. On the last reel, or after a Stop, full volume comes back and
                // the acceleration sound ends.
                if (reel < viewReels.Count - 1 && !_wasImmediatelyStop)
                {
                    backSound.Player.Volume = 0.8f;
                    accelerateSound.Stop();
                    accelerateSound.Play();
                }
                else
                {
                    backSound.Player.Volume = 1f;
                    accelerateSound.Stop();
                }
            }));
            // The speed change targets the next reel, because the current one has already stopped.
            actions.Add(_anticipMode == 0 ? SlowAcceleration(reel + 1) : FastAcceleration(reel + 1));
            // Flips 0 to 1 and 1 to 0, so accelerations in one spin alternate. A random 1 gives
            // fast, then slow, then fast.
            _anticipMode = Math.Abs(_anticipMode - 1);
            return new SequenceInterval(actions);
        }

        protected override AbstractIntervalAction DefaultAnticipateOperation(int reel, ISpinConfig spinConfig, IReelSoundModel soundModel)
        {
            return new FuncIntervalAction(() =>
                {
                    // Uses sound index 0 for every reel.
                    SoundPlayerSceneObject stopReelSound = soundModel.GetStopReelSound(0);
                    if (stopReelSound != null)
                    {
                        stopReelSound.Stop();
                        stopReelSound.Play();
                    }
                });
        }

        /// <summary>
        /// Applies four speed steps with a 600 delay after each of the first three. Since
        /// ChangeVelocity multiplies the current values, the steps compound to 1.1 × 1.2 × 1.3 ×
        /// 1.4 ≈ 2.40 times the starting speed.
        /// </summary>
        private AbstractIntervalAction FastAcceleration(int reel)
        {
            List<AbstractIntervalAction> actions = new List<AbstractIntervalAction>();
            float[] values = { 110f / 100f, 120f / 100f, 130f / 100f, 140f / 100f };
            for (int i = 0; i < values.Length; i++)
            {
                // Declared inside the loop body, so each lambda keeps its own multiplier.
                float aMult = values[i];
                FuncIntervalAction action = new FuncIntervalAction(() => ChangeVelocity(reel, aMult));
                EmptyIntervalAction delay = new EmptyIntervalAction(600);
                actions.Add(action);
                if (i < values.Length - 1)
                {
                    actions.Add(delay);
                }
            }
            return new SequenceInterval(actions);
        }

        private AbstractIntervalAction SlowAcceleration(int reel)
        {
            // A single step scales the reel's vertical speed to 10/60, about one sixth.
            return new FuncIntervalAction(() => ChangeVelocity(reel, 10f / 60f));
        }

        /// <summary>
        /// Scales only the Y part of both MaxVelocity and Velocity on every entity that has all
        /// four components and whose ReelIndex matches. X is left alone, blur is switched off, and
        /// no match means no change. Repeated calls compound.
        /// </summary>
        private void ChangeVelocity(int reel, float multiplier)
        {
            Index velocity = _engine.EntitiesEngine.GetComponentIndex(ComponentNames.Velocity);
            Index reelIndex = _engine.EntitiesEngine.GetComponentIndex(ComponentNames.ReelIndex);
            Index maxVelocity = _engine.EntitiesEngine.GetComponentIndex(ComponentNames.MaxVelocity);
            Index blurComponent = _engine.EntitiesEngine.GetComponentIndex(Machine.Reels.ClassicReelEngine.BlurComponentName);
            Filter components = _engine.EntitiesEngine.GetFilterByIndex(reelIndex, maxVelocity, velocity, blurComponent);
            foreach (Entity entity in _engine.EntitiesEngine.GetEntities(components).Array)
            {
                if (entity.Get<int>(reelIndex) == reel)
                {
                    Vector2D maxVel = entity.Get<Vector2D>(maxVelocity);                    
                    entity.Set(maxVelocity, new Vector2D(maxVel.X, maxVel.Y * multiplier));
                    Vector2D cVelocity = entity.Get<Vector2D>(velocity);
                    entity.Set(velocity, new Vector2D(cVelocity.X, cVelocity.Y * multiplier));
                    entity.Set(blurComponent, false);
                }
            }
        }
    }
}
