/*
 * Runs velocity ramps for reel entities in an entity-component engine. StartReel and StartEntity
 * give entities a zero velocity and an interpolation towards a target, AccelerateReel retargets
 * entities that already move, and Update applies each interpolation once per call until it is
 * done, then removes it. Per-reel counters turn per-entity progress into reel events: every
 * LineCount counted updates raise ReelAccelerating while ramping and ReelAccelerated when
 * finished.
 */
using System;
using Evtero.Entities;
using Evtero.Events;
using Evtero.Components;
using Evtero.Utils;
using ReelsEngine.Components;
using Evtero;

namespace ReelsEngine.Systems
{
    public class AcceleratingSystem : AbstractSystem
    {
        #region Fields

        Index velocityIndex;

        Index velocityInterpolationIndex;

        Index reelIndex;

        Index lineIndex;

        /// <summary>
        /// Entities with velocity, acceleration interpolation and reel index; the set Update
        /// drives.
        /// </summary>
        Filter acceleratableFilter;

        /// <summary>
        /// Any entity with a reel index, moving or not; StartReel and StartEntity search it.
        /// </summary>
        Filter stopedFilter;

        /// <summary>
        /// Entities with reel index and velocity, searched by AccelerateReel.
        /// </summary>
        Filter movedFilter;

        IArrayHolder<Entity> acceleratables;

        IArrayHolder<Entity> stopables;

        IArrayHolder<Entity> movables;

        InternalReelsConfig config;

        /// <summary>
        /// Per-reel counts of finished entities and, below, of in-progress updates; each resets to
        /// 0 when it reaches LineCount.
        /// </summary>
        int[] acceleratedLineCount;

        int[] acceleratingLineCount;

        #endregion

        #region Events

        public event Action<int> ReelAccelerated;

        public event Action<Entity> EntityAccelerated;

        public event Action<int> ReelAccelerating;

        #endregion

        #region Constructors

        public AcceleratingSystem(Engine engine, InternalReelsConfig config)
            : base(engine)
        {
            this.config = config;
            this.acceleratedLineCount = new int[config.ReelCount];
            this.acceleratingLineCount = new int[config.ReelCount];
            this.velocityIndex = engine.GetComponentIndex(ComponentNames.Velocity);
            this.velocityInterpolationIndex = engine.GetComponentIndex(ComponentNames.AccelerationInterpolate);
            this.lineIndex = engine.GetComponentIndex(ComponentNames.LineIndex);
            this.reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            this.acceleratableFilter = engine.GetFilterByIndex(velocityIndex, velocityInterpolationIndex, this.reelIndex);
            this.acceleratables = engine.GetEntities(this.acceleratableFilter);
            this.stopedFilter = engine.GetFilterByIndex(this.reelIndex);
            this.stopables = engine.GetEntities(this.stopedFilter);
            this.movedFilter = engine.GetFilterByIndex(this.reelIndex, this.velocityIndex);
            this.movables = engine.GetEntities(this.movedFilter);
        }

        #endregion

        void StartEntity(Entity entity, Vector2D velocity, float time, System.Func<float, float, float, float> easing)
        {
            // Any braking interpolation is dropped first so it does not stay on the entity
            // alongside the new acceleration.
            entity.RemoveComponent(ComponentNames.BrakingInterpolate);

            VelocityInterpolation velocityInterpolation = new VelocityInterpolation()
                .WithParameters(time, Vector2D.Zero, velocity, Vector2D.LinearInterpolation)
                .WithTimeFunction(easing);

            // Velocity starts at zero and is ramped to velocity over time with the reel's easing;
            // adding AccelerationInterpolate gives the entity every component the acceleratable
            // filter requires.
            entity.AddComponent<Vector2D>(ComponentNames.Velocity, Vector2D.Zero);
            entity.AddComponent<Vector2D>(ComponentNames.MaxVelocity, velocity);
            entity.AddComponent<int>(ComponentNames.RelocatedFlag, 0);
            entity.AddComponent<VelocityInterpolation>(ComponentNames.AccelerationInterpolate, velocityInterpolation);
        }

        public void StartReel(int reel, Vector2D velocity, float time)
        {
            Entity[] entities = stopables.Array;

            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i].Get<int>(reelIndex) == reel)
                {
                    StartEntity(entities[i], velocity, time, config.GetStartEasing(reel));
                }
            }
        }

        /// <summary>
        /// Same as StartReel but only for the entity at the given reel and line.
        /// </summary>
        public void StartEntity(int reel, int line, Vector2D velocity, float time)
        {
            Entity[] entities = stopables.Array;

            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i].Get<int>(reelIndex) == reel && entities[i].Get<int>(lineIndex) == line)
                {
                    StartEntity(entities[i], velocity, time, config.GetStartEasing(reel));
                }
            }
        }

        public void AccelerateReel(int reel, Vector2D velocity, float time)
        {
            Entity[] entities = movables.Array;

            for (int i = 0; i < entities.Length; i++)
            {
                if (entities[i].Get<int>(reelIndex) == reel)
                {
                    Vector2D oldVelocity = entities[i].Get<Vector2D>(velocityIndex);

                    // Ramps from the entity's current velocity rather than from zero, with a
                    // linear time function dx * t + s; no other component is touched.
                    VelocityInterpolation velocityInterpolation = new VelocityInterpolation()
                        .WithParameters(time, oldVelocity, velocity, Vector2D.LinearInterpolation)
                        .WithTimeFunction((t, s, dx) => dx * t + s);
                    entities[i].AddComponent<VelocityInterpolation>(
                        ComponentNames.AccelerationInterpolate, velocityInterpolation
                        );
                }
            }
        }

        #region implemented abstract members of AbstractSystem

        public override void Update(GameTime time)
        {
            Entity[] acceleratables = this.acceleratables.Array;
            for (int i = 0; i < acceleratables.Length; i++)
            {
                VelocityInterpolation velocityInterpolation = acceleratables[i].Get<VelocityInterpolation>(velocityInterpolationIndex);

                if (!velocityInterpolation.IsDone)
                {
                    // The current value is applied before stepping, so each update uses the value
                    // reached by the previous step.
                    acceleratables[i].Set<Vector2D>(velocityIndex, velocityInterpolation.Value);
                    // Advances by a fixed 1 per update; the GameTime argument is not used.
                    velocityInterpolation.Step(1);
                    int reelIndex = acceleratables[i].Get<int>(this.reelIndex);
                    // Counts per reel, not per entity: with LineCount 3 and three entities of a
                    // reel still ramping, ReelAccelerating fires once for every three of their
                    // updates.
                    int lineCount = ++acceleratingLineCount[reelIndex];
                    if (lineCount >= this.config.LineCount)
                    {
                        acceleratingLineCount[reelIndex] = 0;
                        OnReelAccelerating(reelIndex);
                    }
                }
                else
                {
                    // Removing the component means the entity no longer matches the acceleratable
                    // filter.
                    acceleratables[i].RemoveComponent(ComponentNames.AccelerationInterpolate);
                    OnEntityAccelerated(acceleratables[i]);

                    int reelIndex = acceleratables[i].Get<int>(this.reelIndex);
                    int lineCount = ++this.acceleratedLineCount[reelIndex];
                    // ReelAccelerated fires each time LineCount entities of the reel have
                    // finished, e.g. after the third with LineCount 3.
                    if (lineCount >= this.config.LineCount)
                    {
                        acceleratedLineCount[reelIndex] = 0;
                        OnReelAccelerated(reelIndex);
                    }
                }
            }
        }

        #endregion

        #region Events Invokers

        /// <summary>
        /// Invokers check for subscribers, so raising an event with none does nothing.
        /// </summary>
        protected virtual void OnEntityAccelerated(Entity entity)
        {
            if (EntityAccelerated != null)
                EntityAccelerated(entity);
        }

        protected virtual void OnReelAccelerated(int reel)
        {
            if (ReelAccelerated != null)
                ReelAccelerated(reel);
        }

        protected virtual void OnReelAccelerating(int reel)
        {
            if (ReelAccelerating != null)
                ReelAccelerating(reel);
        }

        #endregion
    }
}
