/*
 * Starts and advances braking. StopReel and StopEntity pick moving entities by reel, and by line
 * for StopEntity. They replace any acceleration interpolation with a BrakingCalculationInfo built
 * from the current position and the max velocity scaled by BrakeVelocityMultiplier, which
 * BrakingCalculationSystem resolves later. Update steps each BrakingInterpolate by one unit and
 * writes the result into Velocity for MovementSystem to apply. A vertical sign change raises
 * DirectionChange for the reel, and a finished interpolation tags the entity AfterBraking for
 * AfterBrakingSystem.
 */
using System;
using Evtero;
using Evtero.Entities;
using ReelsEngine.Components;
using Evtero.Utils;

namespace ReelsEngine.Systems
{
    public class BrakingSystem : AbstractSystem
    {
        #region Fields

        private readonly IReelsConfig _config;

        protected readonly Index VelocityIndex;
        protected readonly Index PositionIndex;
        protected readonly Index ReelIndex;
        protected readonly Index LineIndex;
        protected readonly Index InterpolateActionIndex;
        protected readonly Index MaxVelocityIndex;

        private readonly Filter interpolationFilter;
        private readonly Filter movedFilter;

        private readonly IArrayHolder<Entity> interpolations;
        private readonly IArrayHolder<Entity> movables;

        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty delegate, so Update can invoke it without a null check.
        /// </summary>
        public event Action<int> DirectionChange = delegate { };

        #endregion

        #region Construction

        public BrakingSystem(Engine engine, IReelsConfig config)
            : base(engine)
        {
            _config = config;

            VelocityIndex = engine.GetComponentIndex(ComponentNames.Velocity);
            PositionIndex = engine.GetComponentIndex(ComponentNames.Position);
            ReelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            LineIndex = engine.GetComponentIndex(ComponentNames.LineIndex);
            MaxVelocityIndex = engine.GetComponentIndex(ComponentNames.MaxVelocity);
            InterpolateActionIndex = engine.GetComponentIndex(ComponentNames.BrakingInterpolate);

            interpolationFilter = engine.GetFilterByIndex(VelocityIndex, InterpolateActionIndex);
            interpolations = engine.GetEntities(interpolationFilter);

            movedFilter = engine.GetFilterByIndex(VelocityIndex, PositionIndex, ReelIndex);
            movables = engine.GetEntities(movedFilter);
        }

        #endregion

        /// <summary>
        /// AccelerationInterpolate is dropped before the braking request is attached, so the entity
        /// carries only the braking request from here on.
        /// </summary>
        protected virtual void StopEntity(Entity entity)
        {
            entity.RemoveComponent(ComponentNames.AccelerationInterpolate);

            var info = GetBrakingCalculationInfo(entity);
            entity.AddComponent(ComponentNames.BrakingCalculationInfo, info);
        }

        /// <summary>
        /// Velocity comes from MaxVelocity, not the current Velocity. With multiplier 0.5 and max
        /// (0, 20), braking starts from (0, 10). Position is captured now, before
        /// BrakingCalculationSystem runs.
        /// </summary>
        protected virtual BrakingCalculationInfo GetBrakingCalculationInfo(Entity entity)
        {
            var position = entity.Get<Vector2D>(PositionIndex);
            var velocity = entity.Get<Vector2D>(MaxVelocityIndex);

            var info = new BrakingCalculationInfo()
            {
                Position = position,
                Velocity = velocity * _config.BrakeVelocityMultiplier
            };

            return info;
        }

        public void StopReel(int reel)
        {
            var movedArray = movables.Array;
            for (int i = 0; i < movedArray.Length; i++)
            {
                if (movedArray[i].Get<int>(ReelIndex) == reel)
                {
                    StopEntity(movedArray[i]);
                }
            }
        }

        /// <summary>
        /// An entity must match both reel and LineIndex; if nothing matches, the call has no
        /// effect.
        /// </summary>
        public void StopEntity(int reel, int line)
        {
            var movedArray = movables.Array;
            for (int i = 0; i < movedArray.Length; i++)
            {
                if (movedArray[i].Get<int>(ReelIndex) == reel && movedArray[i].Get<int>(LineIndex) == line)
                {
                    StopEntity(movedArray[i]);
                }
            }
        }

        public override void Update(GameTime time)
        {
            var interpolationsArray = interpolations.Array;
            for (var i = 0; i < interpolationsArray.Length; i++)
            {
                var info = interpolationsArray[i].Get<VelocityInterpolation>(InterpolateActionIndex);
                if (!info.IsDone)
                {
                    var oldSpeed = info.Value;
                    // One step per Update, whatever the elapsed time, so interpolation durations
                    // are counted in Updates, as BrakingCalculationSystem computes them.
                    info.Step(1);
                    interpolationsArray[i].Set(VelocityIndex, info.Value);

                    // Fires only when the signs are strictly opposite: 2 followed by -1 gives -2 <
                    // 0. Reaching exactly zero does not fire.
                    if (oldSpeed.Y * info.Value.Y < 0)
                    {
                        DirectionChange(interpolationsArray[i].Get<int>(ReelIndex));
                    }
                }
                else
                {
                    // Runs on every Update for as long as the entity stays in this filter;
                    // AfterBrakingSystem removes BrakingInterpolate.
                    OnInterpolationDone(interpolationsArray[i]);
                }
            }
        }

        protected virtual void OnInterpolationDone(Entity entity)
        {
            entity.AddComponent(ComponentNames.AfterBraking, true);
        }
    }
}
