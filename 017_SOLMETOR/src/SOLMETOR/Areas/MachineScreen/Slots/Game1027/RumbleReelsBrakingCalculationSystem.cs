/*
 * Turns each reel strip entity's braking request into a stop plan: the whole-symbol cell it lands
 * on, its final position and enumeration index, and a list of velocity interpolations that the
 * braking system plays in order. The first interpolation in every list brakes from the current
 * speed to zero, over a duration fitted so the travel reaches the next stop point, plus extra
 * symbol heights for a rumble reel. When the entity's rumble info asks for it, random shake
 * segments separated by waits follow. That plan is cached per reel, so every strip entity on that
 * reel in the same update shares it. Per-reel scratch state is cleared after any update that
 * handled entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine.Systems;
using ReelsEngine.Components;
using Evtero;
using ReelsEngine;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    public class RumbleReelsBrakingCalculationSystem : BrakingCalculationSystem
    {
        /// <summary>
        /// Step size handed to Integrate when measuring a unit-length curve for braking and for
        /// each shake segment.
        /// </summary>
        private const float INTEGRATION_PRECISION = 0.0001f;
        /// <summary>
        /// Shake segments move at the braking velocity divided by this value.
        /// </summary>
        private const float SHAKE_SPEED_COEF = 3f;
        /// <summary>
        /// Duration of the wait placed after each random shake in the snap path.
        /// </summary>
        private const float SHAKE_DELAY_COEF = 7f;

        private Evtero.Entities.Index brakingInfoIndex;
        private Evtero.Entities.Index reelIndex;
        private Evtero.Entities.Index enumerationIndex;
        private Evtero.Entities.Index rumbleIconInfo;
        private Evtero.Entities.Filter brakingInfoFilter;
        private IArrayHolder<Entity> stoppable;
        private InternalReelsConfig config;
        private IIconEnumerator iconEnumerator;
        private IntegrationHelper integrationHelper;
        /// <summary>
        /// Per-reel result of integrating the unit stop curve, computed once here and used as the
        /// first guess when fitting braking durations.
        /// </summary>
        private float[] integratedDest;
        /// <summary>
        /// Per-reel braking duration; zero means it has not been worked out yet in the current
        /// update, so the first entity of a reel computes it and the rest reuse it.
        /// </summary>
        private float[] integratedTime;
        /// <summary>
        /// Per-reel shake plan, built by the first rumbling entity of a reel in an update so all
        /// its strip entities follow the same random path.
        /// </summary>
        private List<InterpolationInformation>[] interpolInformations;

        public RumbleReelsBrakingCalculationSystem(Evtero.Entities.Engine engine, ReelsEngine.InternalReelsConfig config,
            IIconEnumerator iconEnumerator) : base(engine, config, iconEnumerator)
        {
            this.config = config;
            this.iconEnumerator = iconEnumerator;
            integrationHelper = new IntegrationHelper();
            integratedTime = new float[config.ReelCount];
            integratedDest = new float[config.ReelCount];
            interpolInformations = new List<InterpolationInformation>[config.ReelCount];
            // Each reel has its own stop easing, so the unit curve is integrated separately per
            // reel.
            for (int i = 0; i < config.ReelCount; i++) {
                VelocityInterpolation velocityInterpolation = new VelocityInterpolation()
                    .WithParameters(
                        1,
                        Vector2D.One,
                        Vector2D.Zero,
                        Vector2D.LinearInterpolation)
                    .WithTimeFunction(config.GetStopEasing(i));
                integratedDest[i] = integrationHelper.Integrate(velocityInterpolation, INTEGRATION_PRECISION);
                interpolInformations[i] = null;
            }
            brakingInfoIndex = engine.GetComponentIndex(ComponentNames.BrakingCalculationInfo);
            reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            enumerationIndex = engine.GetComponentIndex(ComponentNames.EnumerationIndex);
            rumbleIconInfo = engine.GetComponentIndex(RumbleReelsReelEngine.RumbleIconInfo);
            // Entities enter this filter while they carry both a braking request and a reel index;
            // removing the request at the end of Update takes them out again.
            brakingInfoFilter = engine.GetFilterByIndex(new[] { brakingInfoIndex, reelIndex });
            stoppable = engine.GetEntities(brakingInfoFilter);
        }

        public override void Update(GameTime time)
        {
            Entity[] entities = stoppable.Array;
            for (int i = 0; i < entities.Length; i++)
            {
                int reel = entities[i].Get<int>(reelIndex);
                BrakingCalculationInfo calculationInfo = entities[i].Get<BrakingCalculationInfo>(brakingInfoIndex);
                Point rumbleInfo = entities[i].Get<Point>(rumbleIconInfo);
                // Whole-symbol cell under the current position; with symbol height 100 and
                // Position.Y 250 the cell is 2.
                int finalPositionInReel = (int)Math.Floor(calculationInfo.Position.Y / config.SymbolSize.Y);
                if (integratedTime[reel] == 0)
                {
                    float y = calculationInfo.Position.Y;
                    // Distance past the top of that cell plus the strip offset: with the numbers
                    // above and Offset.Y 10 it is 250 - 200 + 10 = 60.
                    float offset = (y - ((float)Math.Floor(y / config.SymbolSize.Y))
                                    * config.SymbolSize.Y) + calculationInfo.Offset.Y;
                    int slotIndex = 0;
                    // Distance to travel before stopping is a slot height plus one symbol, less
                    // what is already covered; with SlotSize.Y 300 that is 300 + 100 - 60 = 340.
                    float shift = config.SlotSize.Y + config.SymbolSize.Y - offset;
                    // A snap rumble (X of 0 or more) brakes further by Y symbol heights, so Y of 1
                    // gives 440; Y may be negative and shorten the travel instead.
                    if (rumbleInfo.X > -1) { shift += rumbleInfo.Y * config.SymbolSize.Y; }
                    Vector2D distance = new Vector2D(slotIndex, shift);
                    // Time to cover the distance at the current speed; at speed 20 the 440 units
                    // take 22.
                    float stopTime = distance.Y / Math.Abs(calculationInfo.Velocity.Y);
                    // The first guess divides the time by the unit curve's integral; the curve is
                    // then integrated again with step 1 / guess and the duration recomputed from
                    // that result.
                    integratedTime[reel] = stopTime / integratedDest[reel];
                    VelocityInterpolation velocityInterpolationToIntegrateTime = new VelocityInterpolation()
                        .WithParameters(1, 
                            Vector2D.One, 
                            Vector2D.Zero, 
                            Vector2D.LinearInterpolation)
                        .WithTimeFunction(config.GetStopEasing(reel));
                    float newDest = integrationHelper.Integrate(velocityInterpolationToIntegrateTime, 1 / integratedTime[reel]);
                    integratedTime[reel] = stopTime / newDest;
                }
                // The braking curve starts at the strip's vertical speed and eases to zero over
                // the fitted duration.
                VelocityInterpolation velocityInterpolation = new VelocityInterpolation()
                    .WithParameters(
                        integratedTime[reel],
                        new Vector2D(0, calculationInfo.Velocity.Y),
                        Vector2D.Zero,
                        Vector2D.LinearInterpolation)
                    .WithTimeFunction(config.GetStopEasing(reel));
                uint mappedWinIndex = entities[i].Get<uint>(enumerationIndex);
                
                // Only cells within the first LineCount - AdditionalLines get their win index
                // mapped; the index moves one LineCount in the direction of travel, the same value
                // stored as FinalEnumerationIndex below.
                if (finalPositionInReel >= 0 && finalPositionInReel < config.LineCount - config.AdditionalLines)
                {
                    iconEnumerator.SetMappedWinIndex(reel, finalPositionInReel,
                        mappedWinIndex + (uint)(config.LineCount * Math.Sign(calculationInfo.Velocity.Y)));
                }
                entities[i].AddComponent<int>(ReelsEngine.Components.ComponentNames.PositionInReel, 
                    finalPositionInReel);
                entities[i].AddComponent<bool>(ComponentNames.CalculationReadyFlag, true);
                // The stop position is the top of the landing cell less the strip offset, e.g. 2 *
                // 100 - 10 = 190.
                entities[i].AddComponent<Vector2D>(ComponentNames.FinalPosition,
                        new Vector2D(calculationInfo.Position.X,
                            finalPositionInReel * config.SymbolSize.Y - calculationInfo.Offset.Y));
                entities[i].AddComponent<uint>(ComponentNames.FinalEnumerationIndex, 
                    mappedWinIndex + (uint)(config.LineCount * Math.Sign(calculationInfo.Velocity.Y)));
                List<VelocityInterpolation> stopInterpolations = new List<VelocityInterpolation>() { velocityInterpolation };
                // X of 0 or more marks a snap rumble and -2 a shake-only rumble; any other value
                // keeps just the braking curve.
                if(rumbleInfo.X > -1 || rumbleInfo.X == -2)
                {
                    if(interpolInformations[reel] == null)
                    {
                        Vector2D speedForAdditional = new Vector2D(
                            calculationInfo.Velocity.X / SHAKE_SPEED_COEF, 
                            calculationInfo.Velocity.Y / SHAKE_SPEED_COEF);
                        // The snap path starts at cell X + Y and must end at cell X; shakes run at
                        // a third of the braking speed.
                        interpolInformations[reel] = rumbleInfo.X != -2 ?
                            GenerateSnapPathInformation(rumbleInfo.X + rumbleInfo.Y, 
                                rumbleInfo.X, speedForAdditional) :
                            GenerateShakePathOnlyInformation(speedForAdditional);
                    }
                    stopInterpolations = GenerateInterpolations(interpolInformations[reel]);
                    // The braking curve stays first, so the shake segments are entered only after
                    // it is done.
                    stopInterpolations.Insert(0, velocityInterpolation);
                }
                entities[i].AddComponent<List<VelocityInterpolation>>(ComponentNames.BrakingInterpolate,
                    stopInterpolations);
                // Dropping the request removes the entity from the filter, so each request is
                // planned once.
                entities[i].RemoveComponent(ComponentNames.BrakingCalculationInfo);
            }
            // Clearing after any non-empty update keeps the shared duration and shake plan for one
            // update only; the next braking request recomputes them.
            if (entities.Length != 0)
            {
                integratedTime = new float[config.ReelCount];
                for(int i = 0; i < config.ReelCount; i++)
                {
                    interpolInformations[i] = null;
                }
            }
        }
        /// <summary>
        /// A segment of the given duration whose function, Empty, gives zero for every input, so it
        /// serves as a pause between shakes.
        /// </summary>
        public VelocityInterpolation WaitInterpolation(float time)
        {
            return new VelocityInterpolation()
                    .WithParameters(
                        time,
                        Vector2D.One,
                        Vector2D.Zero,
                        Empty)
                    .WithTimeFunction(config.GetStopTimeFunction(0));
        }
        /// <summary>
        /// Builds one shake segment covering ampliture symbol heights at the given speed, fitting
        /// its duration as Update fits braking: integrate the unit curve, divide the travel time by
        /// it, integrate again with step 1 / guess and divide again. Amplitude 2, symbol height 100
        /// and speed 10 give a travel time of 20 before scaling.
        /// </summary>
        public VelocityInterpolation GenerateInterpolation(Func<Vector2D, Vector2D, float, Vector2D> func,
            float ampliture, Vector2D speed)
        {
            VelocityInterpolation velocityInterpolationToIntegrateTime = new VelocityInterpolation()
                        .WithParameters(
                            1f,
                            Vector2D.One,
                            Vector2D.Zero,
                            func)
                        .WithTimeFunction(config.GetStopTimeFunction(0));
            float integratedDestOne = integrationHelper.Integrate(
                velocityInterpolationToIntegrateTime,
                INTEGRATION_PRECISION);

            Vector2D distance = new Vector2D(0, config.SymbolSize.Y * ampliture);
            float time = distance.Y / Math.Abs(speed.Y);
            float integratedTimeOne = time / integratedDestOne;

            float newDest = integrationHelper.Integrate(velocityInterpolationToIntegrateTime, 1 / integratedTimeOne);
            integratedTimeOne = time / newDest;

            return new VelocityInterpolation()
                        .WithParameters(
                            integratedTimeOne,
                            new Vector2D(0, speed.Y),
                            Vector2D.Zero,
                            func)
                        .WithTimeFunction(config.GetStopTimeFunction(0));
        }
        /// <summary>
        /// The four shake variants differ only in period (1 or 2) and sign (+1 or -1); ExtraShake
        /// uses period 10.
        /// </summary>
        public Vector2D ShakeSinglePlus(Vector2D v1, Vector2D v2, float t)
        {
            return Shake(v1, v2, t, 1, 1);
        }
        public Vector2D ShakeDoublePlus(Vector2D v1, Vector2D v2, float t)
        {
            return Shake(v1, v2, t, 2, 1);
        }
        public Vector2D ShakeSingleMinus(Vector2D v1, Vector2D v2, float t)
        {
            return Shake(v1, v2, t, 1, -1);
        }
        public Vector2D ShakeDoubleMinus(Vector2D v1, Vector2D v2, float t)
        {
            return Shake(v1, v2, t, 2, -1);
        }
        public Vector2D ExtraShake(Vector2D v1, Vector2D v2, float t)
        {
            return Shake(v1, v2, t, 10, 1);
        }
        /// <summary>
        /// Scales v1 by sin(t * pi * period) * sign and ignores v2; for t from 0 to 1 a period of 1
        /// is one half-wave in one direction, while even periods cover whole waves that cancel out,
        /// matching the zero cell shift listed for the double and extra shakes.
        /// </summary>
        public Vector2D Shake(Vector2D v1, Vector2D v2, float t, int period, int sign)
        {
            return new Vector2D(
                (float)(v1.X * Math.Sin(t * Math.PI * period) * sign),
                (float)(v1.Y * Math.Sin(t * Math.PI * period) * sign));
        }
        public Vector2D Empty(Vector2D v1, Vector2D v2, float t)
        {
            return new Vector2D(0, 0);
        }
        /// <summary>
        /// Shake-only plan: two ExtraShake segments of four symbol heights each, with no waits and
        /// no cell change.
        /// </summary>
        public List<InterpolationInformation> GenerateShakePathOnlyInformation(Vector2D speed)
        {
            int amountOfPairs = 2;
            List<InterpolationInformation> informations = new List<InterpolationInformation>();
            for(int i = 0; i < amountOfPairs; i++)
            {
                informations.Add(new InterpolationInformation(ExtraShake, 4, speed));
            }
            return informations;
        }
        /// <summary>
        /// Random path from startPosition to finalPosition over cells 0 to 2: an opening small
        /// shake and a long wait, nine random shakes each followed by a wait, then at most one
        /// closing shake that lands on finalPosition.
        /// </summary>
        public List<InterpolationInformation> GenerateSnapPathInformation(int startPosition, 
            int finalPosition, Vector2D speed)
        {
            Random random = new Random();
            int amountOfPairs = 9;
            List<InterpolationInformation> shakes = new List<InterpolationInformation>()
            {
                new InterpolationInformation(ShakeSinglePlus, 1, speed),
                new InterpolationInformation(ShakeSingleMinus, 1, speed),
                new InterpolationInformation(ShakeDoublePlus, 2, speed),
                new InterpolationInformation(ShakeDoubleMinus, 2, speed),
                new InterpolationInformation(ShakeSinglePlus, 2, speed),
                new InterpolationInformation(ShakeSingleMinus, 2, speed),
                new InterpolationInformation(ShakeDoublePlus, 4, speed),
                new InterpolationInformation(ShakeDoubleMinus, 4, speed),
                new InterpolationInformation(ExtraShake, 4, speed)
            };
            // Cell shift caused by each entry of shakes, index for index: single shakes move one
            // or two cells, double and extra shakes none.
            List<int> positionShiftCoef = new List<int>()
            {
                 1, -1, 0, 0, 2, -2, 0, 0, 0
            };
            // Row r lists the shakes allowed from cell r; every choice keeps the cell within 0 to
            // 2 (row 0 leads to 1, 0, 2, 0; row 1 to 2, 0, 1, 1; row 2 to 1, 2, 0, 2), so the row
            // lookup stays in range when startPosition is 0 to 2.
            List<List<int>> matrix = new List<List<int>>()
            {
                new List<int>(){0, 2, 4, 6},
                new List<int>(){0, 1, 2, 3},
                new List<int>(){1, 3, 5, 7}
            };
            List<InterpolationInformation> result = new List<InterpolationInformation>()
            {
                new InterpolationInformation(ShakeDoublePlus, 0.8f, speed),
                new InterpolationInformation(null, 20, Vector2D.Zero)
            };
            int currentPosition = startPosition;
            bool delayed = false;
            for (int i = 0; i < amountOfPairs; i++)
            {
                // A fifth choice picks ExtraShake, which cannot come right after another
                // ExtraShake.
                int choose = delayed ? 4 : 5;
                int chosen = random.Next(choose);
                int shakeId = chosen < 4 ? matrix[currentPosition][chosen] :
                    shakes.Count - 1;
                result.Add(shakes[shakeId]);
                result.Add(new InterpolationInformation(null, SHAKE_DELAY_COEF, Vector2D.Zero));
                currentPosition += positionShiftCoef[shakeId];
                delayed = chosen == 4;
            }
            // For finalPosition in 0 to 2 the needed shift lies in -2 to 2, and every such value
            // has at least one shake with that shift.
            int neededPositionShift = finalPosition - currentPosition;
            List<int> possibleShakes = new List<int>();
            // With no shift needed and no ExtraShake just played, the closing shake is ExtraShake;
            // after an ExtraShake with no shift needed, no closing shake is added.
            if (!delayed && neededPositionShift == 0) 
            {
                possibleShakes.Add(shakes.Count - 1);
            }
            else
            {
                for (int i = 0; i < positionShiftCoef.Count; i++)
                {
                    if (positionShiftCoef[i] == neededPositionShift)
                    {
                        possibleShakes.Add(i);
                    }
                }
            }
            // From cell 1 with final cell 0 the shift is -1 and the only candidate is index 1,
            // ShakeSingleMinus.
            if (neededPositionShift != 0 || (neededPositionShift == 0 && !delayed))
            {
                int idToPick = random.Next(possibleShakes.Count);
                result.Add(shakes[possibleShakes[idToPick]]);
            }
            return result;
        }
        /// <summary>
        /// Turns a plan into segments in order: entries without a function become waits lasting
        /// Amplitude, the others shake segments.
        /// </summary>
        public List<VelocityInterpolation> GenerateInterpolations(
            List<InterpolationInformation> informations)
        {
            List<VelocityInterpolation> resultInterpolations = new List<VelocityInterpolation>();
            foreach (InterpolationInformation information in informations)
            {
                if (information.Function == null)
                {
                    resultInterpolations.Add(WaitInterpolation(information.Amplitude));
                }
                else
                {
                    resultInterpolations.Add(
                        GenerateInterpolation(information.Function, information.Amplitude, information.Speed));
                }
            }
            return resultInterpolations;
        }
    }
}
