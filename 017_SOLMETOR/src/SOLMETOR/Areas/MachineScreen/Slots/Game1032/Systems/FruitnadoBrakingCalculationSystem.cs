/*
 * Computes how each reel brakes to a stop and adds the Fruitnado shakes. For every entity holding
 * braking calculation info, Update fixes a stop duration per reel, picks the symbol row to rest
 * on, records final position and enumeration index, and attaches an ordered list of velocity
 * interpolations that FruitnadoBrakingSystem plays. AddShaking separately gives moving entities an
 * after-braking shake that AfterBrakingShakingSystem plays. Durations are fitted by integrating a
 * unit-speed curve and scaling its length to the wanted distance.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using static Evtero.Utils.Tweeners;
using ReelsEngine;
using ReelsEngine.Components;
using ReelsEngine.Systems;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032.Systems
{
    public class FruitnadoBrakingCalculationSystem : BrakingCalculationSystem
    {
        private Index brakingInfoIndex;
        private Index reelIndex;
        private Index enumerationIndex;
        private Filter brakingInfoFilter;
        private IArrayHolder<Entity> stoppable;
        private IArrayHolder<Entity> movables;
        private readonly InternalReelsConfig config;
        private readonly IIconEnumerator iconEnumerator;
        private readonly Index velocityIndex;
        private readonly IntegrationHelper integrationHelper;
        private float[] integratedDest;
        /// <summary>
        /// Per-reel stop duration for the current Update; zero means not yet computed, so entities
        /// on the same reel share one value.
        /// </summary>
        private float[] integratedTime;
        private const float INTEGRATION_PRECISION = 0.0001f;
        private const float SHAKE_DELAY_COEF = 2f;

        public FruitnadoBrakingCalculationSystem(Engine engine, InternalReelsConfig config, IIconEnumerator iconEnumerator) 
            : base(engine, config, iconEnumerator)
        {
            this.config = config;
            this.iconEnumerator = iconEnumerator;
            integrationHelper = new IntegrationHelper();

            integratedTime = new float[config.ReelCount];
            integratedDest = new float[config.ReelCount];
            for (int i = 0; i < config.ReelCount; i++)
            {
                var interpolation = new VelocityInterpolation()
                    .WithParameters(1, Vector2D.One, Vector2D.Zero, Vector2D.LinearInterpolation)
                    .WithTimeFunction(config.GetStopEasing(i));

                // Baseline per reel: the integral of a unit-length, unit-speed stop curve with
                // that reel's easing, used as the divisor that turns distance over speed into a
                // duration.
                integratedDest[i] = integrationHelper.Integrate(interpolation, INTEGRATION_PRECISION);
            }

            brakingInfoIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.BrakingCalculationInfo);
            reelIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.ReelIndex);
            enumerationIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.EnumerationIndex);
            brakingInfoFilter = engine.GetFilterByIndex(brakingInfoIndex, reelIndex);
            stoppable = engine.GetEntities(brakingInfoFilter);

            velocityIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.Velocity);
            var movableFilter = engine.GetFilterByIndex(reelIndex, velocityIndex);
            movables = engine.GetEntities(movableFilter);
        }

        public override void Update(GameTime time)
        {
            var entities = stoppable.Array;
            for (int index = 0; index < entities.Length; index++)
            {
                var reelId = entities[index].Get<int>(reelIndex);
                var brakingInfo = entities[index].Get<BrakingCalculationInfo>(brakingInfoIndex);
                if(integratedTime[reelId] == 0)
                {
                    float yPos = brakingInfo.Position.Y;
                    // Offset within the current symbol plus the info offset; with symbol height
                    // 100, y 250 and offset 0 this is 50.
                    float offsetValue = yPos - (float)Math.Floor(yPos / config.SymbolSize.Y) * config.SymbolSize.Y + brakingInfo.Offset.Y;
                    // Remaining travel of one slot plus one symbol, adjusted by the offset in the
                    // direction of motion, divided by speed. Example: slot 300, symbol 100, offset
                    // 50 and velocity 20 give (300 + 100 - 50) / 20 = 17.5.
                    float distance = new Vector2D(0, config.SlotSize.Y + config.SymbolSize.Y - Math.Sign(brakingInfo.Velocity.Y) * offsetValue).Y / Math.Abs(brakingInfo.Velocity.Y);
                    integratedTime[reelId] = distance / integratedDest[reelId];
                    var interpolation = new VelocityInterpolation()
                        .WithParameters(1, Vector2D.One, Vector2D.Zero, Vector2D.LinearInterpolation)
                        .WithTimeFunction(config.GetStopEasing(reelId));

                    // The second pass integrates again at the step size of the first estimate and
                    // rescales, so the curve's area at that step matches the distance.
                    var realDist = integrationHelper.Integrate(interpolation, 1 / integratedTime[reelId]);
                    integratedTime[reelId] = distance / realDist;
                }

                var velInterpolation = new VelocityInterpolation()
                  .WithParameters(integratedTime[reelId], new Vector2D(0, brakingInfo.Velocity.Y), Vector2D.Zero, Vector2D.LinearInterpolation)
                .WithTimeFunction(config.GetStopEasing(reelId));

                // Row the reel rests on, for example floor(250 / 100) = 2. A negative row skips
                // the win-index mapping but still becomes PositionInReel and the final position.
                var indexOfTheNearestBase = (int)Math.Floor(brakingInfo.Position.Y / config.SymbolSize.Y);

                var enumOffset = entities[index].Get<uint>(enumerationIndex);

                if (indexOfTheNearestBase >= 0)
                {
                    iconEnumerator.SetMappedWinIndex(reelId,
                        indexOfTheNearestBase,
                        enumOffset + (uint) (config.LineCount*Math.Sign(brakingInfo.Velocity.Y)));
                }

                entities[index].AddComponent(ReelsEngine.Components.ComponentNames.PositionInReel, indexOfTheNearestBase);

                entities[index].AddComponent(ReelsEngine.Components.ComponentNames.CalculationReadyFlag, true);
                // Final Y snaps to the row: row 2 with symbol height 100 and offset 0 rests at
                // 200. The enumeration index moves by LineCount in the direction of the velocity's
                // sign.
                entities[index].AddComponent(ReelsEngine.Components.ComponentNames.FinalPosition,
                    new Vector2D(brakingInfo.Position.X,
                        indexOfTheNearestBase*config.SymbolSize.Y - brakingInfo.Offset.Y));
                entities[index].AddComponent(ReelsEngine.Components.ComponentNames.FinalEnumerationIndex,
                        enumOffset + (uint)(config.LineCount * Math.Sign(brakingInfo.Velocity.Y)));

                var interplations = new List<VelocityInterpolation> { velInterpolation };

                // Negative velocity gets a half-symbol shake and then a 30-step wait ahead of the
                // braking curve, so the list plays shake, wait, brake.
                if (brakingInfo.Velocity.Y < 0)
                {
                    interplations.Insert(0, GenerateInterpolation((v1, v2, t) =>
                        {
                            return Shake(v1, v2, t, 2, 3);
                        }, 0.5f, new Vector2D(0, Math.Abs(brakingInfo.Velocity.Y))));
                    interplations.Insert(1, CreateWaitingInterpolation());
                }
                entities[index].AddComponent(ReelsEngine.Components.ComponentNames.BrakingInterpolate, interplations);
                // Removing the info takes the entity out of this system's filter, so each entity
                // is calculated only once.
                entities[index].RemoveComponent(ReelsEngine.Components.ComponentNames.BrakingCalculationInfo);
            }
            // Resetting only after a non-empty pass makes each new stop recompute its per-reel
            // durations.
            if (entities.Length > 0)
            {
                integratedTime = new float[config.ReelCount];
            }
        }

        /// <summary>
        /// Gives every entity with reel index and velocity an ExtraShake interpolation at half its
        /// Y speed, sized to four symbol heights; while any exist, FruitnadoBrakingSystem hands
        /// completion to AfterBrakingShakingSystem.
        /// </summary>
        public void AddShaking()
        {
            var items = movables.Array;
            for (int i = 0; i < items.Length; i++)
            {
                var velocity = items[i].Get<Vector2D>(velocityIndex);
                var vel = new Vector2D(velocity.X, velocity.Y / 2);
                var interpolation = GenerateInterpolation(ExtraShake, 4f, vel);
               items[i].AddComponent(Components.ComponentNames.AfterBrakingInterpolate, interpolation);
            }
        }

        private VelocityInterpolation CreateWaitingInterpolation()
        {
            return WaitInterpolation(30);
        }


        /// <summary>
        /// Holds velocity at zero for the given number of steps, since Empty returns a zero vector;
        /// reel 0's stop time function is used.
        /// </summary>
        public VelocityInterpolation WaitInterpolation(float time)
        {
            var wait = new VelocityInterpolation()
                .WithParameters(time, Vector2D.One, Vector2D.Zero, Empty)
                .WithTimeFunction(config.GetStopTimeFunction(0));
            return wait;
        }

        public Vector2D Empty(Vector2D v1, Vector2D v2, float t)
        { return new Vector2D(0.0f, 0.0f);}
        public Vector2D ExtraShake(Vector2D v1, Vector2D v2, float t)
        {
            return Shake(v1, v2, t, 10, 1);
        }

       public Vector2D EaseInOut(Vector2D v1, Vector2D v2, float t)
        {
            float a1 = v1.Y;
            float d1 = v2.Y - v1.Y;
            return new Vector2D(0, Back.EaseInOut(t, a1, d1));
        }

        /// <summary>
        /// Scales v1 by sin(t·π·period)·sign; period 2 over t from 0 to 1 is one full cycle, and at
        /// t = 0.25 with sign 3 the result is 3·v1.
        /// </summary>
        public Vector2D Shake(Vector2D v1, Vector2D v2, float t, int period, int sign)
        {
            return new Vector2D((float)(v1.X * Math.Sin(t * Math.PI * period) * sign), (float)(v1.Y * Math.Sin(t * Math.PI * period) * sign));
        }

        /// <summary>
        /// Fits a duration so the curve covers ampliture symbol heights at speed.Y, using the same
        /// two-pass integration as Update; with symbol height 100, ampliture 0.5 and speed 20 the
        /// target before scaling is 2.5.
        /// </summary>
        public VelocityInterpolation GenerateInterpolation(Func<Vector2D, Vector2D, float, Vector2D> func, float ampliture, Vector2D speed)
        {
            var eseInOut = new VelocityInterpolation().WithParameters(1, Vector2D.One, Vector2D.Zero, func).WithTimeFunction(config.GetStopTimeFunction(0));
            var finalInstrgation = integrationHelper.Integrate(eseInOut, INTEGRATION_PRECISION);
            var oldDist = new Vector2D(0, config.SymbolSize.Y * ampliture).Y / Math.Abs(speed.Y);
            var integratedTimeF = oldDist / finalInstrgation;
            var realDist = integrationHelper.Integrate(eseInOut, 1 / integratedTimeF);
            integratedTimeF = oldDist / realDist;
            return new VelocityInterpolation()
                .WithParameters(integratedTimeF, new Vector2D(0, speed.Y), Vector2D.Zero, func)
                .WithTimeFunction(config.GetStopTimeFunction(0));
        }
    }
}
