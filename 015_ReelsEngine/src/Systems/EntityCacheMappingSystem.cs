/*
 * Copies entity-cache entries into aliased slots. Map records that one (reel, line) slot should
 * receive the entry of another. When AfterBrakingSystem tags a stopped symbol with Cached and its
 * key, Update copies that cache entry into every slot registered for the key. It then drops the
 * mapping and removes the Cached tag.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Utils;
using Tuple = System.Tuple;
using Evtero.Entities;
using ReelsEngine.Components;

namespace ReelsEngine.Systems
{
    public class EntityCacheMappingSystem : AbstractSystem
    {
        /// <summary>
        /// Maps a source slot to the set of slots that take its entry; the HashSet makes repeated
        /// Map calls for the same pair count once.
        /// </summary>
        private readonly IDictionary<Tuple<int, int>, ISet<Tuple<int, int>>> _references;
        private readonly IEntityCache _entityCache;
        private readonly Index _cachedIndex;
        private readonly IArrayHolder<Entity> _cachedHolder;

        public EntityCacheMappingSystem(Engine engine, IEntityCache entityCache)
            : base(engine)
        {
            _references = new Dictionary<Tuple<int, int>, ISet<Tuple<int, int>>>();
            _entityCache = entityCache;
            _cachedIndex = engine.GetComponentIndex(ComponentNames.Cached);

            var filter = engine.GetFilterByIndex(_cachedIndex);
            _cachedHolder = engine.GetEntities(filter);
        }

        /// <summary>
        /// The first pair is the source slot and the second receives the copy; one source may feed
        /// many slots.
        /// </summary>
        public void Map(int reelIndex, int lineIndex, int referencingReelIndex, int referencingLineIndex)
        {
            var cached = Tuple.Create(reelIndex, lineIndex);
            var referencing = Tuple.Create(referencingReelIndex, referencingLineIndex);
            ISet<Tuple<int, int>> set;
            if (!_references.TryGetValue(cached, out set))
            {
                set = new HashSet<Tuple<int, int>>();
                _references[cached] = set;
            }
            set.Add(referencing);
        }

        public void ClearReferences()
        {
            _references.Clear();
        }

        public override void Update(GameTime time)
        {
            var cachedArray = _cachedHolder.Array;
            foreach (var cachedEntity in cachedArray)
            {
                var cacheInfo = cachedEntity.Get<Tuple<int, int>>(_cachedIndex);
                // The tag is consumed even when no mapping exists, so each stop is handled in one
                // Update.
                cachedEntity.RemoveComponent(ComponentNames.Cached);

                ISet<Tuple<int, int>> referencingKeys;
                _references.TryGetValue(cacheInfo, out referencingKeys);
                if (referencingKeys != null)
                {
                    foreach (var key in referencingKeys)
                    {
                        // Copies whatever the cache holds at the source slot now, which
                        // AfterBrakingSystem has just set to the stopped symbol.
                        _entityCache[key.Item1, key.Item2] = _entityCache[cacheInfo.Item1, cacheInfo.Item2];
                    }
                    // Mappings are one-shot; a slot must be mapped again for the next stop, and
                    // ClearReferences drops all pending ones.
                    _references.Remove(cacheInfo);
                }
            }
        }
    }
}
