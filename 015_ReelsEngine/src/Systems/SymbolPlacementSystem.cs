/*
 * Keeps each entity's enumeration index and drawable id in step. Every Update shifts the
 * enumeration index of entities whose relocated flag is nonzero by one line count, then asks the
 * icon enumerator for the drawable at the new index. SetDrawableId overrides the drawable of a
 * single entity, found by reel and enumeration index. Only entities with reel, enumeration,
 * relocated-flag and drawable components are visited.
 */
using System;
using Evtero;
using Evtero.Entities;
using ReelsEngine.Components;
using Evtero.Utils;

namespace ReelsEngine.Systems
{
    public class SymbolPlacementSystem : AbstractSystem
    {
        private readonly IIconEnumerator _iconEnumerator;
        private readonly InternalReelsConfig _config;

        private readonly Index _relocatedFlagIndex;
        private readonly Index _groupIdIndex;
        private readonly Index _drawableIdIndex;
        private readonly Index _enumerationIndex;
        private readonly IArrayHolder<Entity> _relocatedHolder;

        public SymbolPlacementSystem(Engine engine, IIconEnumerator iconEnumerator, InternalReelsConfig config)
            : base(engine)
        {
            _iconEnumerator = iconEnumerator;
            _config = config;
            
            _relocatedFlagIndex = engine.GetComponentIndex(ComponentNames.RelocatedFlag);
            _groupIdIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            _drawableIdIndex = engine.GetComponentIndex(ComponentNames.DrawableIndex);
            _enumerationIndex = engine.GetComponentIndex(ComponentNames.EnumerationIndex);

            var filter = engine.GetFilterByIndex(_groupIdIndex, _enumerationIndex, _relocatedFlagIndex, _drawableIdIndex);

            _relocatedHolder = engine.GetEntities(filter);
        }

        public void SetDrawableId(int drawableId, int groupId, uint enumerationId)
        {
            var entities = _relocatedHolder.Array;

            // Only the first entity matching both reel and enumeration index is changed; if none
            // matches, nothing happens.
            foreach (var entity in entities)
            {
                if (groupId == entity.Get<int>(_groupIdIndex) && enumerationId == entity.Get<uint>(_enumerationIndex))
                {
                    entity.Set(_drawableIdIndex, drawableId);
                    break;
                }
            }
        }

        public override void Update(GameTime time)
        {
            var entities = _relocatedHolder.Array;

            foreach (var entity in entities)
            {
                var flag = entity.Get<int>(_relocatedFlagIndex);

                // The flag is read but not reset here, so a nonzero flag shifts the index again on
                // every Update until something else resets it.
                if (flag != 0)
                {
                    var enumId = entity.Get<uint>(_enumerationIndex);
                    if (flag > 0)
                    {
                        // With LineCount 3, index 5 becomes 8 for a positive flag and 2 for a
                        // negative one. In the default unchecked context, the unsigned subtraction
                        // wraps when the index is below LineCount.
                        enumId += (uint)_config.LineCount;
                    }
                    if (flag < 0)
                    {
                        enumId -= (uint)_config.LineCount;
                    }

                    var reelId = entity.Get<int>(_groupIdIndex);
                    var drawableId = _iconEnumerator.GetNext(reelId, enumId);

                    entity.Set(_enumerationIndex, enumId);
                    entity.Set(_drawableIdIndex, drawableId);
                }
            }
        }
    }
}
