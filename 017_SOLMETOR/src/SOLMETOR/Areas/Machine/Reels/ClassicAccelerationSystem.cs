/*
 * Extends reel acceleration so that each entity the base system accelerates also gets its blur
 * component set to true. The component index is resolved by name once, in the constructor.
 */
using System;
using ReelsEngine.Systems;
using XLog;
using Evtero.Entities;
using ReelsEngine;


namespace SOLMETOR.Areas.Machine.Reels
{
    internal class ClassicAccelerationSystem : AcceleratingSystem
    {
        protected readonly Index _blurIndex;

        public ClassicAccelerationSystem(Engine engine, InternalReelsConfig config) : base(engine, config)
        {
            _blurIndex = engine.GetComponentIndex(ClassicReelEngine.BlurComponentName);
        }

        protected override void OnEntityAccelerated(Entity entity)
        {
            base.OnEntityAccelerated(entity);

            entity.Set(_blurIndex, true);

     }
    }
}
