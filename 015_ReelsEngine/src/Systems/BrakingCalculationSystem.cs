/*
 * Turns a braking request into a concrete stop. For each entity with BrakingCalculationInfo and a
 * reel index, it picks the line the symbol will rest on. It builds a velocity interpolation from
 * the braking velocity to zero whose duration fits the distance to that line. It also fixes the
 * final position and final enumeration and registers the mapped win index with the icon
 * enumerator. BrakingCalculationInfo is then replaced by the components that BrakingSystem and
 * AfterBrakingSystem read. The duration is computed once per reel in each Update and shared by all
 * symbols of that reel in the batch.
 */
using System;
using System.Linq;
using Evtero;
using Evtero.Entities;
using ReelsEngine.Components;
using Evtero.Utils;

namespace ReelsEngine.Systems
{
    public class BrakingCalculationSystem : AbstractSystem
    {
        #region Fields

        private Index brakingInfoIndex;
        private Index reelIndex;
        private Index enumerationIndex;

        private Filter brakingInfoFilter;
        private IArrayHolder<Entity> stoppable;

        private InternalReelsConfig config;
        private IIconEnumerator iconEnumerator;

        private IntegrationHelper integrationHelper;

        /// <summary>
        /// integratedDest holds per-reel results of IntegrationHelper.Integrate over the reel's
        /// stop easing with unit duration and unit-to-zero velocity. integratedTime holds per-reel
        /// braking durations, where 0 means not yet computed in the current batch.
        /// </summary>
        private float[] integratedDest;
        private float[] integratedTime;

        const float INTEGRATION_PRECISION = 0.0001f;

        #endregion

        #region Construction

        public BrakingCalculationSystem(Engine engine, InternalReelsConfig config, IIconEnumerator iconEnumerator) : base(engine)
        {

            this.config = config;
            this.iconEnumerator = iconEnumerator;

            this.integrationHelper = new IntegrationHelper();
            this.integratedTime = new float[config.ReelCount];
            this.integratedDest = new float[config.ReelCount];

            // Precomputed once per reel so the first estimate in Update needs no fine-precision
            // integration.
            for (var i = 0; i < config.ReelCount; i++)
            {
                var info = (new VelocityInterpolation()).WithParameters(
                    1,
                    Vector2D.One, //dummy values
                    Vector2D.Zero, //dummy values
                    Vector2D.LinearInterpolation)
                    .WithTimeFunction(config.GetStopEasing(i));

                integratedDest[i] = this.integrationHelper.Integrate(info, INTEGRATION_PRECISION);
            }

            brakingInfoIndex = engine.GetComponentIndex(ComponentNames.BrakingCalculationInfo);
            reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            enumerationIndex = engine.GetComponentIndex(ComponentNames.EnumerationIndex);

            brakingInfoFilter = engine.GetFilterByIndex(brakingInfoIndex, reelIndex);

            stoppable = engine.GetEntities(brakingInfoFilter);
        }
        #endregion

        public override void Update(GameTime time)
        {
            var stoppableArray = stoppable.Array;
            for (var i = 0; i < stoppableArray.Length; i++)
            {
                var reel = stoppableArray[i].Get<int>(reelIndex);
                var info = stoppableArray[i].Get<BrakingCalculationInfo>(brakingInfoIndex);

                //1. Compute time to stop condition
                if (integratedTime[reel] == 0)
                {
                    var currentPos = info.Position.Y;
                    // basePos is the position inside the current symbol cell plus Offset.Y. With
                    // SymbolSize.Y 100, position 250 and offset 0: 250 - 2*100 = 50.
                    var basePos = currentPos - (float)Math.Floor(currentPos / config.SymbolSize.Y) * config.SymbolSize.Y + info.Offset.Y;
                    // Distance covers the slot plus one symbol, corrected by basePos in the
                    // direction of travel. With SlotSize.Y 300, positive velocity and basePos 50:
                    // 300 + 100 - 50 = 350.
                    var dist = new Vector2D(0, config.SlotSize.Y + config.SymbolSize.Y - Math.Sign(info.Velocity.Y) * basePos);
                    // This is the number of Updates needed at constant speed, because
                    // MovementSystem adds velocity once per Update; at speed 10, 350 gives 35.
                    var stopTime = (dist).Y / Math.Abs(info.Velocity.Y);

                    // The first estimate divides by the precomputed integral. The second pass
                    // re-integrates with a step of 1/integratedTime instead of
                    // INTEGRATION_PRECISION and divides the constant-speed time by that result to
                    // get the final duration.
                    integratedTime[reel] = stopTime / integratedDest[reel];

                    var velocityInterplationInfo = (new VelocityInterpolation()).WithParameters(
                        1,
                        Vector2D.One, //dummy values
                        Vector2D.Zero, //dummy values
                        Vector2D.LinearInterpolation)
                        .WithTimeFunction(config.GetStopEasing(reel));
                    var fIntegratedConstDest = this.integrationHelper.Integrate(velocityInterplationInfo, 1f / integratedTime[reel]);
                    integratedTime[reel] = stopTime / fIntegratedConstDest;
                }

                //2. Perform new acceleration
                //(interpolate from scroll speed to 0 : this way stop one of the cycle will be smoother)
                var interpolationInfo = (new VelocityInterpolation()).WithParameters(
                    integratedTime[reel],
                    new Vector2D(0, info.Velocity.Y),
                    Vector2D.Zero,
                    Vector2D.LinearInterpolation)
                    .WithTimeFunction(config.GetStopEasing(reel));

                //3. Compute end position
                var lineIndex = (int)Math.Floor(info.Position.Y / config.SymbolSize.Y);
                var enumeration = stoppableArray[i].Get<uint>(enumerationIndex);
                if (lineIndex >= 0)
                {
                    iconEnumerator.SetMappedWinIndex(
                        reel,
                        lineIndex,
                        enumeration + (uint)(config.LineCount * Math.Sign(info.Velocity.Y)));
                }

                stoppableArray[i].AddComponent(ComponentNames.PositionInReel, lineIndex);

                stoppableArray[i].AddComponent(ComponentNames.CalculationReadyFlag, true); //marker
                stoppableArray[i].AddComponent(ComponentNames.BrakingInterpolate, interpolationInfo);
                stoppableArray[i].AddComponent(
                    ComponentNames.FinalPosition,
                    new Vector2D(info.Position.X, lineIndex * config.SymbolSize.Y - info.Offset.Y));
                stoppableArray[i].AddComponent(
                    ComponentNames.FinalEnumerationIndex,
                    enumeration + (uint)(config.LineCount * Math.Sign(info.Velocity.Y)));
                // Removing the info takes the entity out of this system's filter, so each request
                // is resolved once.
                stoppableArray[i].RemoveComponent(ComponentNames.BrakingCalculationInfo);
            }

            // Durations reset only after a batch that did work, so the next braking request
            // computes them fresh per reel.
            if (stoppableArray.Length > 0)
            {
                integratedTime = new float[config.ReelCount];
            }
        }
    }
}
