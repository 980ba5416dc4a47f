/*
 * Plays the after-braking shake for reel entities. Each frame, entities that carry velocity, an
 * AfterBrakingInterpolate interpolation and the AfterBrakingShaking flag have their velocity
 * replaced by the interpolation's value. When an interpolation finishes, both shaking components
 * are removed and the AfterBraking flag is added. FruitnadoBrakingSystem adds the flag, and
 * FruitnadoBrakingCalculationSystem.AddShaking adds the interpolation.
 */
using System;
using SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine.Components;
using ComponentNames = SOLMETOR.Areas.MachineScreen.Slots.Game1032.Components.ComponentNames;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1032.Systems
{
    public class AfterBrakingShakingSystem : AbstractSystem
    {
        private readonly Index _afterBrakingInterpolateIndex;
        private Index _afterBrakingShakingIndex;

        private readonly Filter _shakingFilter;

        private readonly IArrayHolder<Entity> _shaking;
        private readonly Index _velocityIndex;
        private Filter _velocityFilter;
        private IArrayHolder<Entity> _moving;
        
        public AfterBrakingShakingSystem(Engine engine) : base(engine)
        {
            _velocityIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.Velocity);
            _afterBrakingInterpolateIndex = engine.GetComponentIndex(ComponentNames.AfterBrakingInterpolate);
            _afterBrakingShakingIndex = engine.GetComponentIndex(ComponentNames.AfterBrakingShaking);
            _shakingFilter = engine.GetFilterByIndex(_velocityIndex, _afterBrakingInterpolateIndex, _afterBrakingShakingIndex);
            _velocityFilter = engine.GetFilterByIndex(_velocityIndex);
            _shaking = engine.GetEntities(_shakingFilter);
            _moving = engine.GetEntities(_velocityFilter);
        }

        public override void Update(GameTime time)
        {
            var entities = _shaking.Array;

            // Nothing moves until every entity with velocity is in the shaking set, so all moving
            // entities start shaking in the same Update; an empty set also returns early.
            if (entities.Length == 0 || entities.Length != _moving.Array.Length)
            { return; }
            for (int i = 0; i < entities.Length; i++)
            {
                var entity = entities[i];
                var interplation = entity.Get<VelocityInterpolation>(_afterBrakingInterpolateIndex);
                if (!interplation.IsDone)
                {
                    // Advances one step per Update call regardless of elapsed time, so shake
                    // length is counted in Update calls.
                    interplation.Step(1);
                    entity.Set(_velocityIndex, interplation.Value);
                }
                else
                {
                    OnInterpolationDone(entities[i]);
                }
            }
		}
        /// <summary>
        /// The added AfterBraking flag brings the entity into FruitnadoAfterBrakingSystem's filter,
        /// which also needs final position, reel index and position.
        /// </summary>
        protected virtual void OnInterpolationDone(Evtero.Entities.Entity entity)
        {
            entity.RemoveComponent(ComponentNames.AfterBrakingInterpolate);
            entity.RemoveComponent(ComponentNames.AfterBrakingShaking);
            entity.AddComponent(ReelsEngine.Components.ComponentNames.AfterBraking, true);
        }
    }
}
