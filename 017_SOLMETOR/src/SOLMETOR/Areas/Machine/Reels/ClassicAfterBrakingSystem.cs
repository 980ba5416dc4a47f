/*
 * Extends the base after-braking step with two classic effects. When the base raises EntityStoped,
 * the entity's Blur flag is cleared, so the render system returns to the sharp icon. After each
 * base update, every entity holding the Cached component gets a new ShakingComponent, which
 * ClassicShakingSystem then plays and removes.
 */
#region Using Directives

using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.Systems;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    internal class ClassicAfterBrakingSystem : AfterBrakingSystem
    {
        private readonly IArrayHolder<Entity> _cacheEntities;
        private readonly Index _blurIndex;

        public ClassicAfterBrakingSystem(Engine engine, InternalReelsConfig config, IIconEnumerator enumerator,
            IEntityCache entityCache)
            : base(engine, config, enumerator, entityCache)
        {
            var cachedIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.Cached);
            var filter = engine.GetFilterByIndex(cachedIndex);
            _cacheEntities = engine.GetEntities(filter);

            _blurIndex = engine.GetComponentIndex(ClassicReelEngine.BlurComponentName);

			// Subscribed once here. The handler writes false through _blurIndex, which is resolved
			// on the line above and so is set before any stop can be raised.
			EntityStoped += entity => entity.Set(_blurIndex, false);
		}

        public override void Update(GameTime time)
        {
            // The base update runs first, and shakes are added only afterwards.
            base.Update(time);

            //add shake
            foreach (var entity in _cacheEntities.Array)
            {
                entity.AddComponent(ClassicReelEngine.ShakingComponentName, new ShakingComponent());
            }
        }
    }
}
