/*
 * On every update, adds an AfterBraking component set to true to each entity that has both a
 * Velocity and a BrakingInterpolate component.
 */
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine.Components;

namespace SOLMETOR.Areas.Machine.Reels
{
    internal class ImmediatelyBrakingSystem : AbstractSystem
    {
        private readonly IArrayHolder<Entity> _interpolations;

        public ImmediatelyBrakingSystem(Engine engine) : base(engine)
        {
            var velocityIndex = engine.GetComponentIndex(ComponentNames.Velocity);
            var brakingIndex = engine.GetComponentIndex(ComponentNames.BrakingInterpolate);
            var filter = engine.GetFilterByIndex(velocityIndex, brakingIndex);
            // The filtered entity holder is obtained once and reused; each update reads its
            // current Array.
            _interpolations = engine.GetEntities(filter);
        }

        public override void Update(GameTime time)
        {
            foreach (var entity in _interpolations.Array)
            {
                entity.AddComponent(ComponentNames.AfterBraking, true);
            }
        }
    }
}
