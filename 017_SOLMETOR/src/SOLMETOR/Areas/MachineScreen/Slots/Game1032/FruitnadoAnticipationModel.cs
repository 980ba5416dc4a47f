/*
 * Builds the reel-stop sequence for an anticipated free spin. Reels 0 and 1 speed up to twice the
 * spin speed, run for 2000 ms and stop on their view columns. Reel 2 then runs one of three
 * velocity profiles picked by the config, while an anticipator sound plays and the start-spin
 * sound is muted. The default anticipation step, the stop of reel 2 and a wait for the whole slot
 * follow, and a last step stops the anticipator sound and restores full volume; that sound lives
 * in a local captured by the lambdas.
 */
using System;
using System.Collections.Generic;

using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Config;
using SOLMETOR.Areas.MachineScreen.Reels;

using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Ext;
using Evtero.Scene.V2;

using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032
{
    internal class FruitnadoAnticipationModel : ClassicAnticipationModel
    {
        private readonly FruitnadoReelEngine _engine;
        
        public FruitnadoAnticipationModel(ReelsEngine.ReelEngine engine, IReelStateProvider reelStateProvider, IClassicAnticipationConfig anticipationConfig, bool isGameWithGaps)
            : base(engine, reelStateProvider, anticipationConfig, isGameWithGaps)
        {
            // Null when the engine is another type; every reel command in the plan goes through
            // this field.
            _engine = engine as FruitnadoReelEngine;
        }

        private static SoundPlayerSceneObject PlayAnticipationSound(IReelSoundModel soundModel, int index)
        {
            // Takes the anticipator sound at slot (0, index), with index 0, 1 or 2 per profile,
            // and turns looping off so it plays once.
            var anticipationSound = soundModel.GetAnticipatorSound(0, index);
            anticipationSound.Loop = false;
            anticipationSound.Play();

            return anticipationSound;
        }

        /// <summary>
        /// Braking steps: key is the step, Item1 the fraction of spin speed, Item2 the pause in ms;
        /// e.g. step 2 sets 0.25 × SpinSpeed, then waits 200 ms. OVERFLOW uses only the last entry,
        /// 0.07.
        /// </summary>
        public static readonly Dictionary<int, Tuple<float, float>> DicreaseVelocity = new Dictionary<int, Tuple<float, float>>
             {
                 { 0, new Tuple<float, float>(0.75f, 200) },
                 { 1, new Tuple<float, float>(0.5f, 200) },
                 { 2, new Tuple<float, float>(0.25f, 200) },
                 { 3, new Tuple<float, float>(0.15f, 200) },
                 { 4, new Tuple<float, float>(0.1f, 200) },
                 { 5, new Tuple<float, float>(0.07f, 200) }
             };
        
        public virtual AbstractIntervalAction BuildAnticipatedFreeSpinStopPlan(List<List<int>> viewReels, ISpinConfig spinConfig, IReelSoundModel soundModel, FruitnadoFreeSpinAnticipationConfig fruitnadoFreeSpinAnticipationConfig)
        {
            var plans = new List<AbstractIntervalAction>();
            
            plans.Add(new FuncIntervalAction(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    _engine.ChangeVelocity(i, new Vector2D(0, spinConfig.SpinSpeed * 2), 100);
                }
            }));
            
            plans.Add(ActionPlans.Delay(2000));

            plans.Add(new FuncIntervalAction(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    _engine.Stop(i, viewReels[i]);
                }
            }));

            // Stays null when the profile type matches no case, so the final ?. stop does nothing.
            SoundPlayerSceneObject anticipationSound = null;

            var reelNum = 2;

            // Optional action from the config, run after reels 0 and 1 stop and before reel 2's
            // profile.
            if (fruitnadoFreeSpinAnticipationConfig.ThridFrameAction != null)
            {
                plans.Add(fruitnadoFreeSpinAnticipationConfig.ThridFrameAction);
            }

            // Mutes both the player and the sound model of the start-spin sound for reel 2's
            // anticipation; both go back to 1 at the end.
            plans.Add(new FuncIntervalAction(() =>
            {
                soundModel.GetStartSpinSound().Player.Volume = 0;
                ((SoundModelSceneObject)soundModel.GetStartSpinSound()).SoundModel.Volume = 0;
            }));

            // A type with no case adds no profile steps and goes straight to the default
            // anticipation.
            switch (fruitnadoFreeSpinAnticipationConfig.ThrirdReelAnticipationType)
            {
                case AnticipationType.ACCELERATION:
                    plans.Add(new FuncIntervalAction(() =>
                    {
                        _engine.ChangeVelocity(reelNum, new Vector2D(0, spinConfig.SpinSpeed * 3), 100);

                        anticipationSound = PlayAnticipationSound(soundModel, 0);
                    }));

                    plans.Add(ActionPlans.Delay(2800));

                    break;
                case AnticipationType.BRAKING:
                    plans.Add(new FuncIntervalAction(() =>
                    {
                        _engine.ChangeVelocity(reelNum, new Vector2D(0, spinConfig.SpinSpeed), 100);

                        anticipationSound = PlayAnticipationSound(soundModel, 1);
                    }));

                    // BRAKING: full spin speed for 700 ms, then six slower steps of 200 ms each,
                    // 1200 ms in all.
                    plans.Add(ActionPlans.Delay(700));

                    for (int i = 0; i < DicreaseVelocity.Count; i += 1)
                    {
                        // Copies the counter because a for variable is shared by all iterations;
                        // lambdas capturing i would all see 6 when run, and that key is missing.
                        var step = i;

                        plans.Add(new FuncIntervalAction(() =>
                        {
                            var velocity = spinConfig.SpinSpeed * DicreaseVelocity[step].Item1;

                            _engine.ChangeVelocity(reelNum, new Vector2D(0, velocity), 100);
                            if (step == 1)
                            {
                                _engine.ResetBlur(reelNum);
                            }
                        }));

                        plans.Add(ActionPlans.Delay((int)DicreaseVelocity[step].Item2));
                    }

                    break;
                case AnticipationType.OVERFLOW:
                    plans.Add(new FuncIntervalAction(() =>
                    {
                        // OVERFLOW: four times spin speed for 600 ms, then the slowest braking
                        // speed with blur reset for 100 ms, then velocity 0.
                        _engine.ChangeVelocity(reelNum, new Vector2D(0, spinConfig.SpinSpeed * 4), 100);

                        anticipationSound = PlayAnticipationSound(soundModel, 2);
                    }));

                    plans.Add(ActionPlans.Delay(600));

                    plans.Add(new FuncIntervalAction(() =>
                    {
                        _engine.ChangeVelocity(reelNum, new Vector2D(0, spinConfig.SpinSpeed * DicreaseVelocity[DicreaseVelocity.Count - 1].Item1), 100);
                        _engine.ResetBlur(reelNum);
                    }));
                    
                    plans.Add(ActionPlans.Delay(100));
                    
                    plans.Add(new FuncIntervalAction(() => { _engine.ChangeVelocity(reelNum, new Vector2D(0, 0), 100); }));
                    break;
            }

            // Reel 2 is stopped on its view column only after its profile, and volume is restored
            // only once the whole slot has stopped.
            plans.Add(DefaultAnticipateOperation(reelNum, spinConfig, soundModel));
            plans.Add(ReelStopAction(reelNum, viewReels[reelNum]));
            plans.Add(WaitForSlotStop(_engine));

            plans.Add(new FuncIntervalAction(() =>
            {
                anticipationSound?.Stop();

                soundModel.GetStartSpinSound().Player.Volume = 1;
                ((SoundModelSceneObject)soundModel.GetStartSpinSound()).SoundModel.Volume = 1;
            }));

            return new SequenceInterval(plans);
        }
    }
}
