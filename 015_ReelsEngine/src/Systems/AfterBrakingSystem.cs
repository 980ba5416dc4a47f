/*
 * Finishes symbols whose braking interpolation is done. Each entity with AfterBraking,
 * FinalPosition, reel and position components is snapped to its final position. It then gets its
 * final enumeration and a new drawable index from the icon enumerator, and is stored in the shared
 * entity cache under its reel and line. The symbol is tagged Cached for EntityCacheMappingSystem
 * and loses its movement and braking components. EntityStoped fires for every symbol, and a
 * per-reel counter fires ReelStoped once a reel has collected LineCount stopped symbols.
 */
using System;
using Evtero;
using Evtero.Entities;
using ReelsEngine.Components;
using Evtero.Utils;

namespace ReelsEngine.Systems
{
    public class AfterBrakingSystem : AbstractSystem, IEntityCacheProvider
    {
        #region Fields

        private readonly Index _afterBrakingIndex;
        private readonly Index _finalPositionIndex;
        private readonly Index _reelIndex;
        private readonly Index _positionIndex;
        private readonly Index _positionInReelIndex;
        private readonly Index _finalEnumerationIndex;
        private readonly Index _enumerationIndex;
        private readonly Index _drawableIndex;

        private readonly IArrayHolder<Entity> _symbols;

        private readonly InternalReelsConfig _config;

        private readonly IIconEnumerator _enumerator;
        private readonly IEntityCache _entityCache;

        /// <summary>
        /// Per-reel count of symbols stopped since that reel's last ReelStoped; sized by ReelCount,
        /// so reel indices read from symbols must stay below it.
        /// </summary>
        private readonly int[] _stopedLineCounts;

        public event Action<int> ReelStoped;
        public event Action<Entity> EntityStoped;

        public IEntityCache EntityCache
        {
            get { return _entityCache; }
        }

        #endregion

        #region Construction

        public AfterBrakingSystem(Engine engine, InternalReelsConfig config, IIconEnumerator enumerator, IEntityCache entityCache)
            : base(engine)
        {
            _config = config;
            _enumerator = enumerator;
            _entityCache = entityCache;

            _stopedLineCounts = new int[config.ReelCount];

            _afterBrakingIndex = engine.GetComponentIndex(ComponentNames.AfterBraking);
            _finalPositionIndex = engine.GetComponentIndex(ComponentNames.FinalPosition);
            _reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            _positionIndex = engine.GetComponentIndex(ComponentNames.Position);
            _positionInReelIndex = engine.GetComponentIndex(ComponentNames.PositionInReel);
            _finalEnumerationIndex = engine.GetComponentIndex(ComponentNames.FinalEnumerationIndex);
            _enumerationIndex = engine.GetComponentIndex(ComponentNames.EnumerationIndex);
            _drawableIndex = engine.GetComponentIndex(ComponentNames.DrawableIndex);

            var filter = engine.GetFilterByIndex(_afterBrakingIndex, _finalPositionIndex, _reelIndex, _positionIndex);

            _symbols = engine.GetEntities(filter);
        }

        #endregion

        public override void Update(GameTime time)
        {
            foreach (var symbol in _symbols.Array)
            {
                // Without Velocity the symbol drops out of the MovementSystem and PortalSystem
                // filters, and without BrakingInterpolate BrakingSystem stops stepping it.
                symbol.RemoveComponent(ComponentNames.BrakingInterpolate);
                symbol.RemoveComponent(ComponentNames.Velocity);
                symbol.RemoveComponent(ComponentNames.RelocatedFlag);

                // The resting position becomes exactly the one BrakingCalculationSystem computed,
                // whatever the stepped movement left in Position.
                symbol.Set(_positionIndex, symbol.Get<Vector2D>(_finalPositionIndex));

                var reel = symbol.Get<int>(_reelIndex);
                var position = symbol.Get<int>(_positionInReelIndex);
                var enumeration = symbol.Get<uint>(_finalEnumerationIndex);
                // The line index comes from PositionInReel, which BrakingCalculationSystem set,
                // and the enumeration from FinalEnumerationIndex, so these components must be
                // present even though the filter does not require them.
                var newDrawIndex = _enumerator.GetNext(reel, enumeration);

                symbol.Set(_enumerationIndex, enumeration);
                symbol.Set(_drawableIndex, newDrawIndex);

                _entityCache[reel, position] = symbol;
                // The (reel, line) key is attached so EntityCacheMappingSystem can copy this cache
                // entry into any slots mapped to it.
                symbol.AddComponent(ComponentNames.Cached, Tuple.Create(reel, position));

                // Removing AfterBraking and FinalPosition takes the symbol out of this system's
                // filter, so it is finished once per braking cycle rather than every Update.
                symbol.RemoveComponent(ComponentNames.FinalPosition);
                symbol.RemoveComponent(ComponentNames.PositionInReel);
                symbol.RemoveComponent(ComponentNames.AfterBraking);
                symbol.RemoveComponent(ComponentNames.CalculationReadyFlag);
                symbol.RemoveComponent(ComponentNames.FinalEnumerationIndex);

                if (EntityStoped != null)
                    EntityStoped(symbol);

                // With LineCount 3, the third stopped symbol of reel 2 lifts the counter to 3; it
                // resets to 0 and ReelStoped(2) fires, so the next spin counts from zero again.
                if (++_stopedLineCounts[reel] >= _config.LineCount)
                {
                    _stopedLineCounts[reel] = 0;

                    if (ReelStoped != null)
                        ReelStoped(reel);
                }
            }
        }
    }
}
